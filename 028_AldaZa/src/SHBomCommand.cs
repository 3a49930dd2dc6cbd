/*
 * Opens the bill-of-materials dialog for the current document in the host UI culture, after
 * loading the BOM configurations for the current language and the project and level names. Missing
 * configurations raise a DataException with a localized message, and missing project or level
 * names end the command with false. Whether any supports are preselected sets the dialog mode, and
 * the dialog's BOM information becomes the command's telemetry.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using BrabeRex;
using AlveVia;
using SytaRa;
using ZalveZo;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    public class SHBOMCommand : SHBaseCommand
    {
        public SHBOMCommand()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            SHTelemetrySettings.sLaunchCommand = true;

            ResourceManager lResourceManager = SHCommonSettings.SHResourceManager;
            // Without the resource manager the command ends before the culture is switched, so
            // there is nothing to restore.
            if (lResourceManager == null)
            {
                return false;
            }

            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.GenBOMCommand;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            var BomConfigs = SHBOMConfig.GetCurLangBomConfigList(SHCommonSettings.SHBomConfigFileName());
            if (BomConfigs.Count == 0)
            {
                restoreRevitUICulture();
                throw new System.Data.DataException(lResourceManager.GetString("NotFindBOMCfg"));
            }
            var projectNameDic = SHGenBOMLogic.GetProjectNames();
            if (projectNameDic == null || projectNameDic.Count == 0)
            {
                restoreRevitUICulture();
                return false;
            }
            var levelNameList = SHGenBOMLogic.GetLevelNames();
            if (levelNameList == null || levelNameList.Count == 0)
            {
                restoreRevitUICulture();
                return false;
            }
            var selectedSHData = SHCommonLogic.GetPreSelectedSHs();
            // dialogModel is 0 or 1 and reaches the dialog as false or true through
            // Convert.ToBoolean; it is 1 only when at least one preselected group exists.
            int dialogModel = 0;
            if (selectedSHData != null && selectedSHData.Count > 0)
            {
                dialogModel =  1;
            }

            GenBOMDirector genBomDirector = new GenBOMDirector();
            IntPtr mainWinHandle = SHInteractionManager.GetInstance().RevitHwnd;
            bool ret = genBomDirector.showDialog(BomConfigs, projectNameDic, levelNameList, Convert.ToBoolean(dialogModel), mainWinHandle);
            // The BOM information is read after the dialog closes, whatever the dialog returned,
            // and getTelemetryStr hands it back.
            m_telemetryInfo = genBomDirector.getBomInformation();
            restoreRevitUICulture();
            return ret;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return m_telemetryInfo;
        }
    }
}
