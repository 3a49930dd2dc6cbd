/*
 * Sets up the shared update check for the running Revit version. Initialize builds a target such
 * as "Revit2400" from version number "2024" by dropping its first two characters and appending
 * "00". It also builds app and bundle identifiers ending in the full version and passes them with
 * the product names to InitializeBase. It then marks the checker initialized.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;

namespace DalneNex.Connect.Revit.Utils
{
    public class UpdateChecker : UpdateCheckerBase
    {
        private UIControlledApplication Application { get; set; }

        public override bool IsInitialized { get; protected set; }

        public UpdateChecker(UIControlledApplication application) : base()
        {
            this.Application = application;
        }

        public override void Initialize()
        {
            var minimumBelviLixVersion = MCCRevitUtils.GetBelviLixVersion(Application.ControlledApplication.VersionNumber,true);

            minimumBelviLixVersion?.Major.ToString();

            var minVer = Application.ControlledApplication.VersionNumber;

            var target = $"Revit{minVer.Substring(2)}00";

            var appId = "CurrentGuidForRev" + minVer;
            var bundleId = "BundleGuidForRev" + minVer;

            base.InitializeBase(target,
                                "BelviLix Connect",
                                "DalneNex Connect",
                                appId,
                                bundleId);

            IsInitialized = true;
        }
    }
}
