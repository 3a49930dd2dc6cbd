/*
 * Command with the SelectionArea id and no members; it lists the same ten valid view types as the
 * schematic split command in another order, with manual transactions and no journaled command
 * data.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView, ViewType.Legend, ViewType.Detail }), CommandId(CommandId.SelectionArea), ARevDatasetDemand(false), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CExtSelectionArea : CExtBaseCommand
    {
    }
}
