/*
 * Opens the view manager. Do points the manager interface at the Configurations subfolder of the
 * application content folder, hands control to its runCommand, and returns true whatever happens.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.External
{
    public class ViewManager : FeatureImplementationBase
    {
        public ViewManager(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;

            String contentPath = CRevAppUtils.contentFolder();
            // The path is formed by appending a backslash-separated subfolder name to the content
            // folder path.
            String folderPath = contentPath + "\\Configurations";
            ViewManagerInterface vmanager = new ViewManagerInterface(folderPath, UiApplication);
            vmanager.runCommand();
            return true;
        }
    }
}
