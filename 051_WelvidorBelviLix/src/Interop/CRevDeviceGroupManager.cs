// BelviLix element and calculation layer (Welvidor.BelviLix): the device groups of the schematics, kept in the document's data storage.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix
{
    public class CRevDeviceGroupManager : CRevGroupManager
    {
        public CRevDeviceGroupManager(Document document)
            : base(document, DataStorageNames.SchematicDeviceGroups)
        {
        }
    }
}
