using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// 安裝点导出指令
    /// </summary>
    public class ExportInstallationPointCommand : SHInstallCommand
    {
        public ExportInstallationPointCommand()
        {
        }

        /// <summary>
        /// The supports' installation (drill) points exported for the range chosen in the dialog:
        /// the projects, levels or the supports already selected.
        /// </summary>
        public override bool execute()
        {
            setRevitUICulture();
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }
            var projects = SytaRa.SHGenBOMLogic.GetProjectNames();
            var levels = SytaRa.SHGenBOMLogic.GetLevelNames();
            bool selected = SHCommonLogic.GetPreSelectedSHs().Count > 0;
            bool ok = projects != null && projects.Count > 0 && levels != null
                && new BelviLix.Plugins.SH.UI.GenDrillPointsDirector().showDialog(projects, levels, selected, SHInteractionManager.GetInstance().RevitHwnd);
            restoreRevitUICulture();
            return ok;
        }
    }
}
