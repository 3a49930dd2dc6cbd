// BelviLix element and calculation layer (Welvidor.BelviLix): the VAV zones, device groups kept in the document's data storage.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix
{
    public class CRevVAVDeviceGroupMngr : CRevDomesticWaterDeviceGroupMngr
    {
        public CRevVAVDeviceGroupMngr(Document document)
            : base(document, DataStorageNames.VAVZones)
        {
        }
    }
}
