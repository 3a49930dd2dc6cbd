/*
 * Updates details for supports picked in the host. The document must be valid and already saved to
 * a path; the picked supports go to the update dialog, and the document is saved afterwards. The
 * dialog's telemetry is kept for getTelemetryStr, and a cancellation during picking or in the
 * dialog ends the command with false.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    public class SHUpdateDetailCommand : SHBaseCommand
    {
        public SHUpdateDetailCommand()
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
			List<SHInstance> allSHInfos = null;
			UpdateDetailDirector updateDetailDirector = null;
			bool ret1 = false;

            setRevitUICulture();
            SHTelemetrySettings.sLaunchCommand = true;
            ResourceManager lResourceManager = SHCommonSettings.SHResourceManager;
            if (lResourceManager == null) 
            { 
                return false; 
            }

            SHTelemetrySettings.CurrentCommandName = SHCommandName.UpdateSHCommand;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false; 
            }

            // An unsaved document has a blank path name, so the user is warned and nothing is
            // picked.
            if (String.IsNullOrWhiteSpace(SHInteractionManager.GetInstance().SHInteraction.GetDocumentPathName()))
            {
                MessageBox.Show(lResourceManager.GetString("Warning_FileIsNotSaved"), lResourceManager.GetString("UI_WaringTitle"));
                restoreRevitUICulture();
                return false;
            }

			try
			{
				allSHInfos = null;
				bool ret = SHInstallLogic.PickSHObjectsForHD(out allSHInfos);
				if (ret)
                {
                    ret1 = false;
                    // An empty pick returns false without opening the dialog or saving.
                    if (allSHInfos.Count > 0) 
                    {
                        updateDetailDirector = new UpdateDetailDirector();
                        IntPtr mainWinHandle = SHInteractionManager.GetInstance().RevitHwnd;
                        ret1 = updateDetailDirector.showDialog(allSHInfos, mainWinHandle);
						m_telemetryInfo = updateDetailDirector.TelemetryInfo;
                        // The save runs even when the dialog returned false, and the result is
                        // true only if both the save and the dialog succeeded.
                        ret1 = SHInteractionManager.GetInstance().SHInteraction.SaveCurDocument() && ret1;
                    }
                    restoreRevitUICulture();
					return ret1;
				}
			}
			catch (SHOperationCanceledException)
			{
			}
            // Reached when picking returns false or an SHOperationCanceledException is thrown.
            restoreRevitUICulture();
			return false;
		}

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return m_telemetryInfo;
        }

    }
}
