using Autodesk.Revit.UI;
using Welvidor.BelviLix.ClashDetection;

namespace Welvidor.BelviLix.Features.External
{
    /// <summary>
    /// The clearance analysis: its settings, from which the regions' analysis runs, or the analysis on a grid.
    /// </summary>
    public class ClearanceAnalysis : FeatureImplementationBase
    {
        private readonly bool m_grid;

        public ClearanceAnalysis(UIApplication uiApp, bool grid)
            : base(uiApp)
        {
            m_grid = grid;
        }

        public override bool Do()
        {
            if (m_grid)
            {
                ClearanceInterface.RunGridClearanceExport(UiApplication.ActiveUIDocument);
            }
            else
            {
                ClearanceInterface.RunClearanceSelection(UiApplication.ActiveUIDocument);
            }
            return true;
        }
    }
}
