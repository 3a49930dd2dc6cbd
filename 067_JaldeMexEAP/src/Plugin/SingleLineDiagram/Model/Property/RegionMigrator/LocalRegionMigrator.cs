namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    using System;
    using System.Linq;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;

    /// <summary>        
    /// Migrates values from the engineering region to the local region
    /// </summary>
    internal class LocalRegionMigrator : RegionMigrator
    {
        /// <summary>
        /// Gets SourceRegion.
        /// </summary>
        /// <value>Enum Value:Engineering</value>
        public override RegionalTypeEnumeration SourceRegion
        {
            get 
            { 
                return RegionalTypeEnumeration.Engineering; 
            }
        }

        /// <summary>
        /// Gets TargetRegion.
        /// </summary>
        /// <value>Enum Value:Local</value>
        public override RegionalTypeEnumeration TargetRegion
        {
            get 
            { 
                return RegionalTypeEnumeration.Local; 
            }
        }

        /// <summary>
        /// Convert The Engineering unit to Local (Higher) unit. 
        /// ie:(1000 W) to (1 kW). 
        /// </summary>
        /// <param name="doubleValue">source value</param>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>converted target value after conversion</returns>   
        public override double ConvertUnit(double doubleValue, ElectricalPropertyAttribute prop)
        {
            // Engineering to local divides by 10^ratio, e.g. 1000 becomes 1 when the ratio's value
            // is 3.
            return ConvertToHigherUnit(doubleValue, prop.Power10Ratio);
        }
    }
}
