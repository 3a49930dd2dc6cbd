/*
 * Opens the DXF export dialog in the host UI culture after loading the current-language parts-list
 * configurations and the project and level names. It follows the same steps as the BOM command,
 * but the configurations must include the detailed template. Any exception from these steps is
 * rethrown after the culture is restored, and the dialog's result is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Runtime.InteropServices;
using SytaRa;
using BrabeRex;
using AlveVia;
using ZalveZo;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    public class SHExportDxfCommand : SHBaseCommand
    {
        public SHExportDxfCommand()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            Dictionary<string, Dictionary<string, SHBOMConfig>> levelConfigDictionary = null;
            Dictionary<string, string> levelDictionary = null;
            List<string> levelList = null;
            bool result;
            List<List<SHInstance>> selectedSHData = null;
            int selectedDataType = 0;
            bool isSelectData;
            ResourceManager lResourceManager;
            ExportDXFDirector exportDxfDirector = null;

            SHTelemetrySettings.sLaunchCommand = true;
           
            // A missing resource manager ends the command before the culture is switched.
            lResourceManager = SHCommonSettings.SHResourceManager;
            if (lResourceManager == null)
            {
                return false;
            }
                setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.ExportDXFCommand;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            try
            {
                levelConfigDictionary = SHBOMConfig.GetCurLangBomConfigList(SHCommonSettings.SHPListConfigFileName());
                // The configurations must be non-empty and contain the XMLTemplate.DetailedType
                // key. Otherwise a DataException with the localized NotFindBOMCfg text is thrown,
                // and the catch below passes it on.
                if (levelConfigDictionary.Count == 0 || !levelConfigDictionary.ContainsKey(XMLTemplate.DetailedType))
                {
                    restoreRevitUICulture();
                    throw new System.Data.DataException(lResourceManager.GetString("NotFindBOMCfg"));
                }
                levelDictionary = SHGenBOMLogic.GetProjectNames();
                if (levelDictionary == null || levelDictionary.Count == 0)
                {
                    restoreRevitUICulture();
                    return false;
                }

                levelList = SHGenBOMLogic.GetLevelNames();
                if (levelList == null || levelList.Count == 0)
                {
                    restoreRevitUICulture();
                    return false;
                }

                selectedSHData = SHCommonLogic.GetPreSelectedSHs();
                if (selectedSHData != null && selectedSHData.Count > 0)
                {
                    // selectedDataType becomes 1 only when at least one preselected group exists,
                    // so isSelectData is true exactly then.
                    selectedDataType = 1;
                }

                isSelectData = Convert.ToBoolean(selectedDataType);

                exportDxfDirector = new ExportDXFDirector();
                IntPtr mainWinHandle = SHInteractionManager.GetInstance().RevitHwnd;
                // The dialog is owned by the host main window, and its result becomes the
                // command's result.
                result = exportDxfDirector.showDialog(levelConfigDictionary, levelDictionary, levelList, isSelectData, mainWinHandle);

                restoreRevitUICulture();
                return result;
            }
            catch (Exception e)
            {                
                restoreRevitUICulture();
                // The same exception object is thrown on to the caller once the culture has been
                // restored.
                throw e;
            }
        }

        /// <summary>
        /// This command reports no telemetry.
        /// </summary>
        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

    }
}
