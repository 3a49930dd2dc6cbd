namespace JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.UnitValueMigrator
{
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

    using JaldeMex.EAP.FunctionalBlockBuilder;

    /// <summary/>
    internal abstract class UnitValueMigrator: IUnitValueMigrator
    {
        #region Fields
        /// <summary>
        /// the RegionMigrator
        /// </summary>
        private IRegionMigrator _baseMigrator = null;
        #endregion

        /// <summary>
        /// RegionMigrator must be set before Migrate, since subclasses read its regions and
        /// conversion.
        /// </summary>
        public UnitValueMigrator()
        {
        }

        /// <summary>
        /// Gets the base migrate value.
        /// </summary>  
        internal IRegionMigrator RegionMigrator
        {
            get
            {
                return this._baseMigrator;
            }

            set
            {
                // Instances are shared through the factory map, so each Create overwrites this for
                // every user of the instance.
                this._baseMigrator = value;
            }
        }
       
        #region Methods

        /// <summary>
        /// coverts unit value to a human readable form.
        /// </summary>
        /// <param name="prop">Electrothecical property</param>
        /// <param name="unitValue">the unit value to be converted</param>
        /// <returns>converted unit value</returns>
        public abstract string Migrate(ElectricalPropertyAttribute prop, string unitValue);
        #endregion
    }
}
