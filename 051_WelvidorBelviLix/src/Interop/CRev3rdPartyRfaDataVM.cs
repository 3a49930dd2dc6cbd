// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix
{
    /// <summary>A third-party family file to edit: its path below the source folder, its part class name and object id.</summary>
    public class CRev3rdPartyRfaDataVM
    {
        public string rfaName { get; set; }

        public string partClass { get; set; }

        public string objectID { get; set; }
    }
}
