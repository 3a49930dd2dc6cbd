namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    using System;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;

    /// <summary>        
    /// Base of the region migrators
    /// </summary>
    internal abstract class RegionMigrator : IRegionMigrator
    {       
        /// <summary>
        ///  Electrical Property Attrubite
        /// </summary>
        private readonly ElectricalPropertyAttribute _prop = null;

        /// <summary>
        /// a dictionary contains all avaliable UnitValueMigrator 
        /// with diffrent region
        /// </summary>
        private readonly UnitValueMigratorFactory _factory = new UnitValueMigratorFactory();
        
        /// <summary>
        /// Gets diff region migration mechanism
        /// </summary>
        internal UnitValueMigratorFactory Factory
        {
            // Each region migrator owns its own factory, so its value migrators point back to it.
            get
            {
                return this._factory;
            }
        }   
          
        /// <summary>
        /// Gets TargetRegion.
        /// </summary>
        /// <value></value>
        public abstract RegionalTypeEnumeration TargetRegion { get;  }

        /// <summary>
        /// Gets SourceRegion.
        /// </summary>
        /// <value></value>
        public abstract RegionalTypeEnumeration SourceRegion { get; }

        /// <summary>
        /// Convert The Engineering unit to Local (Higher) unit. 
        /// ie:(1000 W) to (1 kW). 
        /// </summary>
        /// <param name="doubleValue">source value</param>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>converted value after conversion</returns>
        public abstract double ConvertUnit(double doubleValue, ElectricalPropertyAttribute prop);

        /// <summary>
        /// returns raised value for conversion purpose.
        /// </summary>
        /// <param name="power10RatioValue">Power10Ratio value</param>
        /// <returns> raised value</returns>
        protected double GetPowerRaisedValue(string power10RatioValue)
        {
            // A null ratio gives 1 (10^0), so both conversions leave the value unchanged.
            double powerRaisedValue = 1.0;
            if (power10RatioValue != null)
            {
                //// Below string to int conversion is cult convert the extracted property value
                Power10RatioEnumeration enumPower10 = (Power10RatioEnumeration)System.Enum.Parse(typeof(Power10RatioEnumeration), power10RatioValue);
                double conversionFactor = (int)enumPower10;

                // The enum's integer value is the exponent: a member with value 3 gives 10^3 =
                // 1000.
                powerRaisedValue = (double)Math.Pow(10, conversionFactor);
            }

            return powerRaisedValue;
        }

        /// <summary>
        /// Convert The Engineering unit to Local (Higher) unit. 
        /// ie:(1000 W) to (1 kW). 
        /// </summary>
        /// <param name="currentValue">The Value to be converted</param>
        /// <param name="power10RatioValue">The Power10Ratio Value</param>
        /// <returns>converted value after conversion</returns>
        protected double ConvertToHigherUnit(double currentValue, string power10RatioValue)
        {
            double convertedValue;
            double powerRaisedValue = this.GetPowerRaisedValue(power10RatioValue);

            // Example: 1000 with factor 1000 gives 1.
            convertedValue = currentValue / powerRaisedValue;
            return convertedValue;
        }

        /// <summary>
        /// Convert The Local (Higher) unit to Engineering unit.
        /// ie:(1 kW) to (1000 W)
        /// </summary>
        /// <param name="currentValue">The Value to be converted</param>
        /// <param name="power10RatioValue">The Power10Ratio Value</param>
        /// <returns>converted value after conversion</returns>
        protected double ConvertToLowerUnit(double currentValue, string power10RatioValue)
        {
            double convertedValue;
            double powerRaisedValue = this.GetPowerRaisedValue(power10RatioValue);

            // Example: 1 with factor 1000 gives 1000.
            convertedValue = currentValue * powerRaisedValue;
            return convertedValue;
        }

        /// <summary>
        /// coverts unit value to a human readable form.
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <param name="unitValue">unit value</param>
        /// <returns>converted string value</returns>        
        public string Migrate(ElectricalPropertyAttribute prop, string unitValue)
        {
            // A value migrator is chosen for each call from the property's value lists, then given
            // this region migrator.
            IUnitValueMigrator migrator = this.Factory.Create(this, prop);
            return migrator.Migrate(prop, unitValue);
        }
    }
}
