/*
 * Runs the segment adjustment command. Do creates the adjustment interface for the current UI
 * application, lets its runCommand do the work, and returns true whatever the outcome.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;

namespace Welvidor.BelviLix.Features.External
{
    public class SegmentAdjustment : FeatureImplementationBase
    {
        public SegmentAdjustment(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;
            SegmentAdjustmentInterface itf = new SegmentAdjustmentInterface(UiApplication);
            itf.runCommand();
            return true;
        }
    }
}
