/*
 * Runs the project wizard command. Do builds the wizard interface around the current UI
 * application, hands control to its runCommand, and reports success whatever the wizard did.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;

namespace Welvidor.BelviLix.Features.External
{
    public class ProjectWizard : FeatureImplementationBase
    {
        public ProjectWizard(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;   
            ProjectWizardInterface itf = new ProjectWizardInterface(UiApplication);
            itf.runCommand();
            return true;
        }
    }
}
