using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    /// <summary>
    /// Composite interface for current and persisted property.
    /// 
    /// Convert Unit.
    /// EU(V,-) <--> US(Feet, AWG)
    /// </summary>
    internal interface IRegionMigrator
    {
        /// <summary>
        /// return converted unit value.
        /// </summary>
        /// <param name="doubleValue">doublevalue</param>
        /// <param name="prop">electrical property attribute</param>
        /// <returns>Converted unit.</returns>
        double ConvertUnit(double doubleValue, ElectricalPropertyAttribute prop);

        #region type setter

        /// <summary>
        /// Target region.
        /// </summary>
        RegionalTypeEnumeration TargetRegion { get; }

        /// <summary>
        /// Source region.
        /// </summary>
        RegionalTypeEnumeration SourceRegion { get; }
        #endregion
    }
}
