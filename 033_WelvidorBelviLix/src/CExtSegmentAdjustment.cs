/*
 * Registers the segment adjustment command and lists floor, ceiling, area, engineering, 3D,
 * section and detail views as its valid view types; the class adds no members, so all behavior
 * comes from CExtBaseCommand.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;

    [CommandId(CommandId.SegmentAdjustment), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevValidViewType(new Autodesk.Revit.DB.ViewType[] { Autodesk.Revit.DB.ViewType.FloorPlan, Autodesk.Revit.DB.ViewType.ThreeD, Autodesk.Revit.DB.ViewType.CeilingPlan, Autodesk.Revit.DB.ViewType.AreaPlan, Autodesk.Revit.DB.ViewType.EngineeringPlan, Autodesk.Revit.DB.ViewType.Section, Autodesk.Revit.DB.ViewType.Detail })]
    public class CExtSegmentAdjustment : CExtBaseCommand
    {
    }
}
