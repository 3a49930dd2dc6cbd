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
                ok = sh.InstanceData.IsAutoIntergrated
                    ? new ModifyAutoIntergratedDirector().showModifyDialog(sh, meps, pt, avRootSHIds, hwnd)
                    : new InstallDirector().showModifyDialog(sh, meps, pt, avRootSHIds, hwnd);
            }
            restoreRevitUICulture();
            return ok;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
