/*
 * Command with the SchematicMoveObject id and no members; its valid view list has eight view
 * types, covering drafting, plan, elevation, legend and detail views but not sections or 3D views.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [ARevDatasetDemand(false), CommandId(CommandId.SchematicMoveObject), ARevValidViewType(new ViewType[] { ViewType.DraftingView, ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Legend, ViewType.Detail }), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CExtSchematicMove : CExtBaseCommand
    {
    }
}
