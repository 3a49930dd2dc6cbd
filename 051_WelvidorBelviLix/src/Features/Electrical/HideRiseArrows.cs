/*
 * Deletes the rise arrows named "MC Cable Tray Sloped Rise" from cable trays the user selects.
 * Selection runs before the transaction starts, so cancelling it returns false without ever
 * starting the transaction. The deletion itself runs in a single transaction with a localised
 * name.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class HideRiseArrows : FeatureImplementationBase
    {
        public HideRiseArrows(Autodesk.Revit.UI.UIApplication uiApp) : base(uiApp) { }

        public override bool Do()
        {
            string transactionName = CRevString.localStr((int)ECommandMessages.HideArrows, "Hide cable tray rise arrows");

            using (var t = new Transaction(UiDocument.Document, transactionName))
            {
                RiseArrowManager arrowMgr = new RiseArrowManager(UiApplication);
                if (arrowMgr.SelectElements(BuiltInCategory.OST_CableTray) == false)
                {
                    return false;
                }

                t.Start();
                arrowMgr.DeleteRiseArrows("MC Cable Tray Sloped Rise");
                t.Commit();
            }

            return true;
        }
    }
}
