using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for opening Conduits dialog
    /// </summary>
    [CommandId(CommandId.ConduitTags)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting)]
    [ARevDatasetDemand(true)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtConduits : CExtBaseCommand
    {
    }
}
