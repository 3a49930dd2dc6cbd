using MagiQpdSrv;
using RenriRix.Interfaces;

namespace RenriRix.Args
{
    /// <summary>
    /// The controller's own copy of the arguments for showing a product's properties.
    /// </summary>
    public class DalneNexProductPropertiesArgs : IDalneNexProductPropertiesArgs
    {
        public string Application { get; set; }
        public string AppVersion { get; set; }
        public string Platform { get; set; }
        public string Language { get; set; }
        public partClassId PartClassId { get; set; }
        public string FamilyQpdId { get; set; }
        public string VariantQpdId { get; set; }
        public object OperationData { get; set; }
        public bool HideNotFoundException { get; set; }
        public bool HideFailedToGetPermalinkExceptions { get; set; }
        public bool HideNoInternetConnectionException { get; set; }
    }
}
