/*
 * Command with the SchematicSplitObject id and no members, using the same ten valid view types as
 * the link repair and unlink commands, including 3D and section views.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), CommandId(CommandId.SchematicSplitObject), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD })]
    public class CExtSchematicSplit : CExtBaseCommand
    {
    }
}
