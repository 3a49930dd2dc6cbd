/*
 * Runs batch modification of supports the user picks in the host, in the host UI culture, after
 * checking the document. Each picked id is resolved to its instance, and ids that don't resolve
 * are dropped. The dialog receives the first instance with its services, location and root id,
 * plus the remaining instances with their services.
 */
using ZalveZo;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using BrabeRex;
using SytaRa;
using AlveVia;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    public class SHModifyBatchCommand : SHBaseCommand
    {


        public SHModifyBatchCommand()
        {

        }
        /// <summary>
        /// Modify several picked supports together: the first is the one shown, the others
        /// follow its changes on their own services.
        /// </summary>
        public override bool execute()
        {
            setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.ModifySHBatch;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }
            bool ok = false;
            List<string> ids = new List<string>();
            ISHInteraction host = SHInteractionManager.GetInstance().SHInteraction;
            if (SHInstallLogic.PickSHObjects(ref ids) && ids.Count > 0)
            {
                var shs = new List<SHInstance>();
                foreach (string id in ids)
                {
                    SHInstance sh = null;
                    // An id whose lookup fails or gives null is left out, so shs can be shorter
                    // than ids.
                    if (host.getSHInstance(id, ref sh, false) && sh != null)
                        shs.Add(sh);
                }
                if (shs.Count > 0)
                {
                    SHInstance refSH = shs[0];
                    MEPDataList refMeps = host.getMepDatasBySH(refSH) ?? new MEPDataList();
                    // With three resolved supports this gives two others; with only one, the list
                    // is empty.
                    var others = shs.GetRange(1, shs.Count - 1);
                    // A support whose services can't be read gets an empty MEPDataList, which
                    // keeps otherMeps aligned index by index with others.
                    var otherMeps = others.ConvertAll(o => host.getMepDatasBySH(o) ?? new MEPDataList());
                    var avRootSHIds = new List<string>();
                    // The root list stays empty when the first support has no root id.
                    if (!string.IsNullOrEmpty(refSH.RootSHID))
                        avRootSHIds.Add(refSH.RootSHID);
                    ok = new InstallDirector().showModifyBatchDialog(refSH, refMeps, refSH.InstancePlacement.Location, avRootSHIds, others, otherMeps, SHInteractionManager.GetInstance().RevitHwnd);
                }
            }
            restoreRevitUICulture();
            // False when nothing was picked, nothing resolved or the dialog returned false.
            return ok;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }



    }

}
