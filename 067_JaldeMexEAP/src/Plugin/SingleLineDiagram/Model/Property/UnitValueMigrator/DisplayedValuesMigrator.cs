namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using JaldeMex.EAP.FunctionalBlockBuilder;

    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

    /// <summary>        
    /// Migrates a value listed in the allowed displayed values
    /// </summary>
    class DisplayedValuesMigrator : UnitValueMigrator
    {
        /// <summary>
        /// Conver the unit value to new 
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <param name="unitValue">unit value</param>
        /// <returns>new unit value</returns>   
        public override string Migrate(ElectricalPropertyAttribute prop, string unitValue)
        {
            // Values outside the allowed list for the source region are returned unchanged.
            string newValue = unitValue;

            // if value is included in AllowedDisplayedValues, convert value
            if (prop.AllowedDisplayedValues.Value.ContainsKey(unitValue, this.RegionMigrator.SourceRegion))
            {
                // The displayed value is mapped to its counterpart in the target region.
                newValue = prop.AllowedDisplayedValues.Value.Migrate(unitValue, this.RegionMigrator.TargetRegion);
            }

            return newValue;
        }
    }
}
