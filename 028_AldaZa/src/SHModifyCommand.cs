using BelviLix.Plugins.SH.UI;
using ZalveZo;
using AlveVia;
using System.Collections.Generic;
using System;
using BrabeRex;

namespace AldaZa
{
    /// <summary>
    /// Modify command that reports no telemetry.
    /// </summary>
    public class SHModifyCommand : SHBaseCommand
    {
        public SHModifyCommand()
            : base()
        {
        }

        /// <summary>
        /// Modify a picked support (or one already selected): an integrated one in its own
        /// dialog, any other in the install dialog, on the services it stands on.
        /// </summary>
        public override bool execute()
        {
            setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.ModifySH;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }
            bool ok = false;
            SHInstance sh = null;
            Point3D pt = new Point3D();
            if (SHInstallLogic.PickSHInstance(ref sh, true, ref pt) && sh != null)
            {
                ISHInteraction host = SHInteractionManager.GetInstance().SHInteraction;
                MEPDataList meps = host.getMepDatasBySH(sh) ?? new MEPDataList();
                var avRootSHIds = new List<string>();
                if (!string.IsNullOrEmpty(sh.RootSHID))
                    avRootSHIds.Add(sh.RootSHID);
                IntPtr hwnd = SHInteractionManager.GetInstance().RevitHwnd;
                var director = new InstallDirector();
                ok = sh.InstanceData.IsAutoIntergrated
                    ? new ModifyAutoIntergratedDirector().showModifyDialog(sh, meps, pt, avRootSHIds, hwnd)
                    : director.showModifyDialog(sh, meps, pt, avRootSHIds, hwnd) && apply(director, sh.InstanceID, meps);
            }
            restoreRevitUICulture();
            return ok;
        }

        /// <summary>
        /// The dialog's choice written to the model: another family or size made in the document
        /// and put in the support's place, else its parameters (and place) changed on it.
        /// </summary>
        private static bool apply(InstallDirector director, string oldId, MEPDataList meps)
        {
            SHInstance sh = director.SelectedSHInstance;
            bool isSymbolExisted = false;
            if (director.hasChangedFamilyOrSymbol() && !SHInstallLogic.ConvertFamily(sh, ref isSymbolExisted))
                return false;
            return SHInteractionManager.GetInstance().SHInteraction.updateFamilyInstanceForAll(sh, meps, oldId, null, null, director.hasChangedLocation());
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
