/*
 * Settings command. performCommandTasks fills an options view model with the content folder and
 * the contextual tab config path, then shows the options window; on acceptance it saves the edited
 * data folder through CRevAppSettings. When a tab config path is browsed and accepted,
 * onBrowseAccepted reads that XML file and loads its options into the same view model.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.RevitAPI;
using System.Windows.Controls;
using Welvidor.WPFAPI;
using Welvidor.BelviLix.ViewModels;
using System.Windows;
using System.IO;
using WF = System.Windows.Forms;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [ARevContentFolderSelection(true)]
    [ARevDatasetSaveDemand(true, 21460)]
    [CommandId(CommandId.CmdIdBelviLixOptions)]
    public class CExtBelviLixOptions :  CExtBaseCommand
    {
        /// <summary>
        /// Static, so every run of the command passes the same window id to WindowManager.
        /// </summary>
        private static String m_VmId = Guid.NewGuid().ToString();
        CRevOptionsVM m_optionsVM;

        unsafe private void updateApplicationBatchConfPath(CMrvAppSettings* appOpts, CWsz* orgBatchConfPath)
        {
        }

        /// <summary>
        /// Shows the options with the saved settings; OK saves them where the add-in reads them,
        /// Cancel saves nothing.
        /// </summary>
        private protected override bool performCommandTasks()
        {
            m_optionsVM = new CRevOptionsVM { Title = CRevString.localStr((int)ESTR.CMD_BELVILIX_OPTIONS, "Settings") };
            CRevAppSettings settings = CRevAppSettings.load();
            m_optionsVM.dataFolderBrowse.TextField = CRevAppUtils.contentFolder();
            m_optionsVM.tabConfBrowse.TextField = CRevBelviLixRibbonUtils.tabConfigFilePath();
            // Subscribed before the window is shown, so a browse inside the dialog can refresh the
            // tab options; the handler relies on m_optionsVM, which is assigned above.
            m_optionsVM.tabConfBrowse.BrowseAccepted += onBrowseAccepted;
            if (!WindowManager.Instance.ShowWindow(new OptionsWindow(), m_optionsVM, m_VmId, true))
            {
                return false;
            }
            // Of the dialog's fields, only the data folder is copied into the loaded settings
            // before they are saved.
            settings.dataFolder = m_optionsVM.dataFolderBrowse.TextField;
            settings.save();
            return true;
        }

        private void onBrowseAccepted(object sender, EventArgs e)
        {
            CRevContextualTabConfig tabConf = null;
            // A missing file, or XML that deserializes to null, leaves the current tab options as
            // they are.
            if (File.Exists(m_optionsVM.tabConfBrowse.TextField))
            {
                tabConf = CRevSerializeXmlBase.fromXmlFile<CRevContextualTabConfig>(m_optionsVM.tabConfBrowse.TextField);
                if (tabConf != null)
                {
                    m_optionsVM.setTabConfigOptions(tabConf);
                }
            }
        }
    }
}
