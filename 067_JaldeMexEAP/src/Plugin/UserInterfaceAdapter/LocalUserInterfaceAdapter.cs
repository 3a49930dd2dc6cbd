/*
 * Implements the user-interface adapter for local storage: it shows WPF windows and WinForms save
 * dialogs inside AutoCAD and forwards open, save, migration and Excel-import requests to whichever
 * storage adapter PluginManager holds. No state is kept between calls.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using JaldeMex.EAP.Adapter.UserInterfaceAdapter;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.IO;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace JaldeMex.EAP.Plugin.UserInterfaceAdapter
{
    public class LocalUserInterfaceAdapter : IUserInterfaceAdapter
    {
        /// <summary>
        /// Creates a new project.
        /// </summary>
        public void New()
        {
            SaveProjectWindow createNewProjectWindow = new SaveProjectWindow();
            createNewProjectWindow.DataContext = new SaveProjectViewModel();
            // The window is modeless, so New returns at once and any project creation happens
            // later from that window's view model.
            Application.ShowModelessWindow(createNewProjectWindow);
        }

        /// <summary>
        /// Opens a project.
        /// </summary>
        public void Open()
        {
            // The string is the name of the per-user environment variable in which the storage
            // adapter remembers the last project folder.
            PluginManager.Instance.AdapterManager.StorageAdapter.Open("ECODIAL_PLUGIN_LAST_EAP_FILE_PATH");

        }

        /// <summary>
        /// Saves the Project.
        /// </summary>
        /// <param name="fileName">
        /// It specifies the file name.
        /// </param>
        public void Save(string fileName)
        {
            // fileName is ignored and nulls are passed on; the local storage adapter's Save
            // ignores its arguments and queues a quick-save.
            PluginManager.Instance.AdapterManager.StorageAdapter.Save(null, null, null, null);
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <param name="filetitle">
        /// The file title.
        /// </param>
        /// <param name="filename">
        /// The file name.
        /// </param>
        /// <param name="fileformat">
        /// The file format
        /// </param>
        /// <returns>Returns the file path.</returns>
        public string GetFilePath(string filetitle, string filename, string fileformat)
        {
            // filetitle and filename only preset the dialog; the returned path is empty on cancel.
            string filePath = ShowSaveDialogBox(filetitle, filename, fileformat);
            return filePath;
        }
        internal string ShowSaveDialogBox(string title, string fileName, string fileFormat)
        {
            System.Windows.Forms.FileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Title = title;
            saveFileDialog.FileName = fileName;
            // fileFormat is compared exactly and case-sensitively and must not be null; any format
            // other than the four listed leaves DefaultExt and Filter unset. For ".xlsx" the
            // default extension becomes .xlsx with an Excel filter.
            if (fileFormat.Equals(".doc"))
            {
                saveFileDialog.DefaultExt = ".doc";
                saveFileDialog.Filter = "MS Word (*.doc)|*.doc|All Files (*.*)|*.*";
            }
            else if (fileFormat.Equals(".eac"))
            {
                saveFileDialog.DefaultExt = ".eac";
                saveFileDialog.Filter = "Project File(*.eac)|*.eac|All Files (*.*)|*.*";
            }
            else if (fileFormat.Equals(".elv"))
            {
                saveFileDialog.DefaultExt = ".elv";
                saveFileDialog.Filter = "Project File(*.elv)|*.elv|All Files (*.*)|*.*";
            }
            else if (fileFormat.Equals(".xlsx"))
            {
                saveFileDialog.DefaultExt = ".xlsx";
                saveFileDialog.Filter = "MS Excel(*.xlsx)|*.xlsx|All Files (*.*)|*.*";
            }

            System.Windows.Forms.DialogResult isSave = saveFileDialog.ShowDialog();
            if (isSave == System.Windows.Forms.DialogResult.OK)
            {
                return saveFileDialog.FileName;
            }

            // Any result other than OK, including Cancel, yields an empty string.
            return string.Empty;
        }

        public bool GetEAPFileToMigrate(string defaultFolderName, out string SelectedFileName)
        {
            // Delegates to the storage adapter; with local storage this shows the .eap open
            // dialog.
            return PluginManager.Instance.AdapterManager.StorageAdapter.GetEAPFileToMigrate(defaultFolderName, out SelectedFileName);
        }

        public string GetImportExcelPath(string defaultFolderName)
        {
            string filePath = PluginManager.Instance.AdapterManager.StorageAdapter.GetImportExcelPath(defaultFolderName);
            return filePath;
        }
    }
}
