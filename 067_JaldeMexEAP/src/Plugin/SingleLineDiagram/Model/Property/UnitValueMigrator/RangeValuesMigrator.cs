namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using JaldeMex.EAP.FunctionalBlockBuilder;

    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

    /// <summary>        
    /// Migrates a value listed in the range values
    /// </summary>
    internal class RangeValuesMigrator : UnitValueMigrator
    {
        /// <summary>
        /// Conver the unit value to new
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <param name="unitValue">unit value</param>
        /// <returns>new unit value</returns>    
        public override string Migrate(ElectricalPropertyAttribute prop, string unitValue)
        {
            string newValue = unitValue;
            // Values not listed for the source region are passed through unchanged.
            if (prop.RangeValues.Value.ContainsKey(unitValue, this.RegionMigrator.SourceRegion))
            {
                newValue = prop.RangeValues.Value.Migrate(unitValue, this.RegionMigrator.TargetRegion);
            }

            return newValue;
        }
    }
}
