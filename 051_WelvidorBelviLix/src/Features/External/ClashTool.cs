using Autodesk.Revit.UI;
using Welvidor.BelviLix.ClashDetection;

namespace Welvidor.BelviLix.Features.External
{
    /// <summary>
    /// The clash settings: the clash detection's dialog; run from it, the clashes found go to the clash report.
    /// </summary>
    public class ClashTool : FeatureImplementationBase
    {
        public ClashTool(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            ClashReport.Open(uidoc.Document, ClashInterface.RunClashSelection(uidoc));
            return true;
        }
    }
}
