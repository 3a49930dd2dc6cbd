/*
 * Abstract base for the show and hide operation area commands, limited to floor plans, ceiling
 * plans and 3D views, with ARevViewLocked3D set.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Piping;
    using Welvidor.RevitAPI.Element;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), ARevViewLocked3D(true), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.ThreeD }), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData)]
    public abstract partial class CExtShowHideOperationArea : CExtUpdateParameter
    {
        // This field is protected so that both the show and the hide subclass can use the
        // operation area helper.
        protected OperationAreaCommon m_oprshowHide;
    }
}
