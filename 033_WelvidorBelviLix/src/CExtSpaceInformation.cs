/*
 * Abstract command base with no command id; it limits itself to floor plans, ceiling plans and 3D
 * views and sets ARevViewLocked3D.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.ThreeD }), Journaling(JournalingMode.NoCommandData), ARevViewLocked3D(true), ARevDatasetDemand(false)]
    public abstract class CExtSpaceInformation : CExtBaseCommand
    {
    }
}
