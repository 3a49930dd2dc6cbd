// BelviLix element and calculation layer (Welvidor.BelviLix): the groups of schematic symbols, kept in the document's data storage.
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix
{
    public class CRevSymbolGroupManager : CRevGroupManager
    {
        public CRevSymbolGroupManager(Document document)
            : base(document, DataStorageNames.SchematicSymbolGroups)
        {
        }
    }
}
