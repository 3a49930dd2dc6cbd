/*
 * Registers the remove bend symbols command and declares floor plans as its only valid view type;
 * the class adds no members, so CExtBaseCommand does the work.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Plumbing;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;

    [CommandId(CommandId.RemoveBendSymbols), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevValidViewType(new ViewType[] { ViewType.FloorPlan })]
    public class CExtRemoveBendSymbols : CExtBaseCommand
    {
    }
}
