namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    using System;
    using System.Linq;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;

    /// <summary>        
    /// Migrates values from the local region to the engineering region
    /// </summary>
    internal class EngineRegionMigrator : RegionMigrator, IUnitValueMigrator
    {
        /// <summary>
        /// Gets SourceRegion.
        /// </summary>
        /// <value>Enum Value:Local</value>
        public override RegionalTypeEnumeration SourceRegion
        {
            get 
            { 
                return RegionalTypeEnumeration.Local; 
            }
        }

        /// <summary>
        /// Gets TargetRegion.
        /// </summary>
        /// <value>Enum Value:Engineering</value>
        public override RegionalTypeEnumeration TargetRegion
        {
            get 
            { 
                return RegionalTypeEnumeration.Engineering; 
            }
        }

        /// <summary>
        /// Convert The Local (Engineering) formatted unit to 
        /// Engineering (Higher) unit. 
        /// ie:(1 kW) to (1000 W). 
        /// </summary>
        /// <param name="doubleValue">source value</param>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>converted target value after conversion</returns>
        public override double ConvertUnit(double doubleValue, ElectricalPropertyAttribute prop)
        {
            // Local to engineering multiplies by 10^ratio, e.g. 1 becomes 1000 when the ratio's
            // value is 3.
            return ConvertToLowerUnit(doubleValue, prop.Power10Ratio);
        }
    }
}
