/*
 * Opens the settings window on a chosen tab and reports whether the user confirmed it. The
 * deployment license is set before the view model and window are created, and the tab enum goes to
 * the view model as its integer value.
 */
using System;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    public class SHSettingsDirector
    {
        private SHSettingsVM m_settingsVM;

        /// <summary>
        /// Initialize Settings dialog, based on given structure containing current settings
        /// </summary>
        /// <returns>returns true if Parameters window was approved</returns>
        public bool showDialog(IntPtr parentWnd, AvailableTabs tabIdx)
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            if (ResManager == null)
            {
                return false;
            }
            bool? showResult = false;
            try
            {
                XceedDeploymentLicense.SetLicense();
                m_settingsVM = new SHSettingsVM();
                m_settingsVM.SetTableIndex((int)tabIdx);
                SHSettingsWnd window = new SHSettingsWnd();
                window.DataContext = m_settingsVM;
                // A nonzero native handle becomes the owner of the WPF window; zero leaves it
                // unowned.
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowHelper = new WindowInteropHelper(window);
                    windowHelper.Owner = parentWnd;
                }
                showResult = window.ShowDialog();
            }
            catch (System.Data.DataException ex)
            {
                // Only DataException is caught. It is shown with the localized warning title and
                // turned into false, while any other exception reaches the caller.
                MessageBox.Show(ex.Message, ResManager.GetString("UI_WaringTitle"));
                return false;
            }
            finally
            {
            }
            if (showResult != true)
            {
                return false;
            }
            return true;
        }
    }
}
