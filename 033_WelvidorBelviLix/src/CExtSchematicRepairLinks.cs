/*
 * Command with the RepairSchematicLinks id and no members, using manual transactions; its valid
 * view list has ten view types, from plans, elevations and sections to drafting and 3D views.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [CommandId(CommandId.RepairSchematicLinks), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), Transaction(TransactionMode.Manual), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD })]
    public class CExtSchematicRepairLinks : CExtBaseCommand
    {
    }
}
