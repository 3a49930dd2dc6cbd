namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using System;
    using System.Collections.Generic;

    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

    using JaldeMex.EAP.FunctionalBlockBuilder;

    /// <summary>        
    /// Provides the unit value migrator for a property
    /// </summary>
    internal class UnitValueMigratorFactory
    {
        /// <summary>
        /// a dictionary contains all avaliable UnitValueMigrator
        /// </summary>
        private readonly Dictionary<Type, UnitValueMigrator> _map = new Dictionary<Type, UnitValueMigrator>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValueMigratorFactory"/> class.
        /// </summary>
        public UnitValueMigratorFactory()
        {
            // One instance per migrator type is created here and reused for every property.
            this._map.Add(typeof(ValueMigrator), new ValueMigrator());
            this._map.Add(typeof(RangeValuesMigrator), new RangeValuesMigrator());
            this._map.Add(typeof(DisplayedValuesMigrator), new DisplayedValuesMigrator());
        }

        /// <summary>
        /// get the proper UnitValueMigrator to migrate the unit value
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>Type</returns>
        private Type GetTargetType(ElectricalPropertyAttribute prop)
        {
            Type type = null;
            // Range values take priority over allowed displayed values; plain numeric conversion
            // is the fallback.
            if (prop.RangeValues != null && prop.RangeValues.Value != null)
            {
                type = typeof(RangeValuesMigrator);
            }
            else if (prop.AllowedDisplayedValues != null && prop.AllowedDisplayedValues.Value != null)
            {
                type = typeof(DisplayedValuesMigrator);
            }
            else
            {
                type = typeof(ValueMigrator);
            }

            return type;
        }

        /// <summary>
        /// create a unit value migrator to process the propery
        /// </summary>
        /// <param name="baseMigrator">The base migrator.</param>
        /// <param name="prop">Electrothecical property</param>
        /// <returns>a unit value migrator to process the propery</returns> 
        public IUnitValueMigrator Create(IRegionMigrator baseMigrator, ElectricalPropertyAttribute prop)
        {
            Type type = GetTargetType(prop);
            // The returned object is shared, so its RegionMigrator reflects the most recent Create
            // call.
            UnitValueMigrator target = this._map[type];
            target.RegionMigrator = baseMigrator;
            return target;
        }
    }
}
