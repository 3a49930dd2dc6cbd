using MagiQpdSrv;

namespace RenriRix.Interfaces
{
    /// <summary>
    /// AppVersion, Application, Language and Platform re-declare base members; an implementation
    /// must supply them for both interfaces.
    /// </summary>
    public interface IDalneNexSearchProductsArgs : IDalneNexCommonArgs
    {
        #region Common

        /// <summary>
        /// Gets the version of the plugin or app 
        /// where DalneNex controller components has been embedded for.
        /// </summary>
        string AppVersion { get; }

        /// <summary>
        /// Gets the plugin or app 
        /// where DalneNex controller components has been embedded for.
        /// </summary>
        string Application { get; }

        /// <summary>
        /// Gets the discipline.
        /// </summary>
        disciplineId Discipline { get; }

        /// <summary>
        /// Gets the class.
        /// </summary>
        partClassId PartClass { get; }

        /// <summary>
        /// Gets the market area.
        /// </summary>
        string MarketArea { get; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        string Language { get; }

        /// <summary>
        /// Gets the plugin or app version.
        /// Same with <see cref="AppVersion"/>.
        /// </summary>
        string PluginVersion { get; }

        /// <summary>
        /// Gets the operating system platform.
        /// </summary>
        string Platform { get; }
        #endregion Common

        #region Specific

        /// <summary>
        /// Gets the presentation unit of the application.
        /// </summary>
        IPresentationUnits VentilationUnits { get; }

        /// <summary>
        /// Gets the presentation unit of the application.
        /// </summary>
        IPresentationUnits PipingUnits { get; }

        /// <summary>
        /// Gets the presentation unit of the application.
        /// </summary>
        IRadiatorPresentationUnits RadiatorUnits { get; }

        /// <summary>
        /// Search options the host passes through for the products it needs.
        /// </summary>
        string ManufacturerFilter { get; }

        bool CreateFamilyDatabase { get; }

        bool CreateSizeDatabase { get; }

        /// <summary>
        /// Dataset stream supplied when inserting into a dataset.
        /// </summary>
        IDalneNexBelviLixDatasetInfo DatasetInfo { get; }

        object OperationData { get; }
        #endregion Specific
    }
}
