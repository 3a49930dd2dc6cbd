/*
 * Command with the SchematicUnlink id and no members; its ten valid view types match those of the
 * split and link repair commands, so 3D and section views are on its list too.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [CommandId(CommandId.SchematicUnlink), Transaction(TransactionMode.Manual), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD }), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData)]
    public class CExtSchematicUnlinker : CExtBaseCommand
    {
    }
}
