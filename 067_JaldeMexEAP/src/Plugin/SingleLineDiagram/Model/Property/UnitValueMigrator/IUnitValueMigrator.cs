namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using JaldeMex.EAP.FunctionalBlockBuilder;

    /// <summary>
    /// Converts one property value string between regional unit systems.
    /// </summary>
    public interface IUnitValueMigrator
    {
        /// <summary>
        /// Migrate the value of  the property to target region
        /// </summary>
        /// <param name="prop">the target electrical property to be migrated</param>
        /// <param name="unitValue">the string value of the electrical property</param>
        /// <returns>the target value of the electrical property</returns>
        string Migrate(ElectricalPropertyAttribute prop, string unitValue);
    }
}
