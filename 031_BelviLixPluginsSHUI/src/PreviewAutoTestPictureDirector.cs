/*
 * Shows a modal preview window for a nested set of bitmaps, keyed by two string levels and then an
 * int, and reports whether the user confirmed it. The dictionary is handed straight to the
 * window's view model.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    public class PreviewAutoTestPictureDirector
    {
        private PreviewAutoTestPictureVM m_PreviewAutoTestPictureVM;
        public bool DeleteRFAChecked;
        public bool SwitchSpecChecked;
        public Dictionary<string, string> retDicNameToPath;
        public PreviewAutoTestPictureDirector()
        {

        }

        /// <summary>
        /// Returns false when there is no resource manager, when a DataException occurs (shown with
        /// the localized warning title) or when the dialog result is not true. Any other exception
        /// is rethrown.
        /// </summary>
        public bool showDialog(
            Dictionary<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>> dicManuToPictures)
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            if (ResManager == null)
            {
                return false;
            }
            bool? showResult = false;
            try
            {
                PreviewAutoTestPicture window = new PreviewAutoTestPicture();
                m_PreviewAutoTestPictureVM = new PreviewAutoTestPictureVM(dicManuToPictures);
                window.DataContext = m_PreviewAutoTestPictureVM;
                showResult = window.ShowDialog();
            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, ResManager.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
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
