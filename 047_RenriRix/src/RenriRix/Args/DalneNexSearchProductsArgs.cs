using MagiQpdSrv;
using RenriRix.Interfaces;

namespace RenriRix.Args
{
    /// <summary>
    /// The arguments of a product search in the web catalogue, as a host fills them in.
    /// </summary>
    public class DalneNexSearchProductsArgs : IDalneNexSearchProductsArgs
    {
        public string Application { get; set; }
        public string AppVersion { get; set; }
        public string Platform { get; set; }
        public string Language { get; set; }
        public disciplineId Discipline { get; set; }
        public partClassId PartClass { get; set; }
        public string MarketArea { get; set; }
        public string PluginVersion { get; set; }
        public IPresentationUnits VentilationUnits { get; set; }
        public IPresentationUnits PipingUnits { get; set; }
        public IRadiatorPresentationUnits RadiatorUnits { get; set; }
        public string ManufacturerFilter { get; set; }
        public bool CreateFamilyDatabase { get; set; }
        public bool CreateSizeDatabase { get; set; }
        public IDalneNexBelviLixDatasetInfo DatasetInfo { get; set; }
        public object OperationData { get; set; }
    }
}
