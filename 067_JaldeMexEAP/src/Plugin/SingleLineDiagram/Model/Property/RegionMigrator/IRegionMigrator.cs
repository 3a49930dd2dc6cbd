namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;

    /// <summary>        
    /// Migrates unit values between regions
    /// </summary>
    public interface IRegionMigrator : IUnitValueMigrator
    {
        /// <summary>
        /// Gets TargetRegion.
        /// </summary>
        /// <value></value>
        RegionalTypeEnumeration TargetRegion { get; }

        /// <summary>
        /// Gets SourceRegion.
        /// </summary>
        /// <value></value>
        RegionalTypeEnumeration SourceRegion { get; }

        /// <summary>
        /// Converts the value to the unit of the target region.
        /// </summary>
        /// <param name="doubleValue">source value</param>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>converted value after conversion</returns>
        double ConvertUnit(double doubleValue, ElectricalPropertyAttribute prop);
    }
}
