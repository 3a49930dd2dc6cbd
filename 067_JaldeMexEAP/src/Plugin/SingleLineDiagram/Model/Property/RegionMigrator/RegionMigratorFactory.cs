namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator
{
    using System;
    using System.Collections.Generic;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator;

    /// <summary>        
    /// Provides the region migrator for a target region
    /// </summary>
    internal class RegionMigratorFactory
    {
        /// <summary>
        /// a dictionary contains all avaliable RegionMigrator
        /// </summary>
        private readonly Dictionary<Type, RegionMigrator> _map = new Dictionary<Type, RegionMigrator>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionMigratorFactory"/> class.
        /// </summary>
        public RegionMigratorFactory()
        {
            // Both region migrators are created once and shared.
            this._map.Add(typeof(EngineRegionMigrator), new EngineRegionMigrator());
            this._map.Add(typeof(LocalRegionMigrator), new LocalRegionMigrator());
        }   
        
        /// <summary>
        /// get the proper region migrator 
        /// to migrate the unit value to different region(Engineering/Local)
        /// </summary>
        /// <param name="region">target region</param>
        /// <returns>a region migrator </returns>
        private Type GetTargetType(RegionalTypeEnumeration region)
        {
            Type type = null;
            // Only Engineering maps to the engineering migrator; every other region value gets the
            // local migrator.
            if (region == RegionalTypeEnumeration.Engineering)
            {
                type = typeof(EngineRegionMigrator);
            }
            else
            {
                type = typeof(LocalRegionMigrator);
            }

            return type;
        }

        /// <summary>
        /// create a region migrator to process the unit migrate
        /// </summary>
        /// <param name="region">target region</param>
        /// <returns>a unit value migrator</returns>          
        public IUnitValueMigrator Create(RegionalTypeEnumeration region)
        {
            Type type = this.GetTargetType(region);
            // The region migrator itself acts as the entry point, choosing a value migrator per
            // property.
            IUnitValueMigrator target = this._map[type];
            return target;
        }
    }
}
