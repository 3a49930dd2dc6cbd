using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    /// <summary>
    /// Interface for current and persisted unit value migrator.
    /// EU(V,-) <--> US(Feet, AWG)
    /// </summary>
    internal interface IUnitValueMigrator
    {
        /// <summary>
        /// Return migrated unit value.
        /// </summary>
        /// <param name="prop">electrical property attribute.</param>
        /// <param name="unitValue">original unit value.</param>
        /// <returns>converted unit value.</returns>
        string Migrate(ElectricalPropertyAttribute prop, string unitValue); 
    }
}
