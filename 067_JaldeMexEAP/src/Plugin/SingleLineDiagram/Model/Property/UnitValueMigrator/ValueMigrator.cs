namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using JaldeMex.EAP.FunctionalBlockBuilder;

    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

    /// <summary>        
    /// Migrates a plain numeric value
    /// </summary>
    internal class ValueMigrator : UnitValueMigrator
    {   
        /// <summary>
        /// Conver the unit value to new
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <param name="unitValue">unit value</param>
        /// <returns>new unit value</returns> 
        public override string Migrate(ElectricalPropertyAttribute prop, string unitValue)
        {
            // Conversion runs only if the property has a Power10Ratio and the text parses as a
            // number; otherwise the input is returned.
            double doubleValue = 0;
            string newValue = unitValue;
            if (!string.IsNullOrEmpty(prop.Power10Ratio)
               && double.TryParse(newValue, out doubleValue))
            {
                // ToString uses the current culture, so the decimal separator may differ from the
                // parsed input.
                newValue = this.RegionMigrator.ConvertUnit(doubleValue, prop).ToString();
            }

            return newValue;
        }   
    }
}
