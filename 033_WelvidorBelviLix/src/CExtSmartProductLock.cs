/*
 * Command with the SmartProductLock id and no members; its ARevVirtualDbCategories attribute names
 * duct fittings and duct curves, and it sets no view type rules.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Utils;
    using Welvidor.RevitAPI.Element;

    [CommandId(CommandId.SmartProductLock), ARevDatasetDemand(false), ARevVirtualDbCategories(BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctCurves), Journaling(JournalingMode.NoCommandData), Transaction(TransactionMode.Manual)]
    public class CExtSmartProductLock : CExtBaseCommand
    {
    }
}
