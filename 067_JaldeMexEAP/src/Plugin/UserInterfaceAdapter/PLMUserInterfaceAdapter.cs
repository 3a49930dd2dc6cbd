/*
 * Implements the user-interface adapter for PLM-backed projects, assuming the storage adapter held
 * by PluginManager also implements IStorageProjectExplorer. New and Open first make sure a
 * connection exists, showing a modal login window if needed, and open their modeless project
 * window only once connected. Save writes the active drawing to disk, copies it from the user's
 * PLM folder into a temp subfolder, then uploads it as a new file or as an update of a same-named
 * file in the current project. GetFilePath builds paths inside that same PLM folder, so saved
 * drawings are where Save looks for them.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Adapter.UserInterfaceAdapter;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.StorageAdapter;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.IO;
using System.Linq;

namespace JaldeMex.EAP.Plugin.UserInterfaceAdapter
{
    public class PLMUserInterfaceAdapter : IUserInterfaceAdapter
    {
        /// <summary>
        /// Creates a new project.
        /// </summary>
        public void New()
        {
            // The as cast yields null if the storage adapter lacks IStorageProjectExplorer, and
            // the next call would then throw NullReferenceException.
            var storageAdapter = PluginManager.Instance.AdapterManager.StorageAdapter as IStorageProjectExplorer;
            bool isLoggedIn = storageAdapter.GetConnection();
            if (!isLoggedIn)
            {
                ELMLogin login = new ELMLogin();
                Application.ShowModalWindow(login);
            }
            // Checked again after the login window closes; if login failed or was cancelled,
            // nothing is shown and New returns quietly.
            if (storageAdapter.GetConnection())
            {
                SaveToPLMWindow saveToPLMWindow = new SaveToPLMWindow();
                saveToPLMWindow.DataContext = new SaveToPLMViewModel();
                Application.ShowModelessWindow(saveToPLMWindow);
            }
        }

        /// <summary>
        /// Opens a project.
        /// </summary>
        public void Open()
        {
            var storageAdapter = PluginManager.Instance.AdapterManager.StorageAdapter as IStorageProjectExplorer;
            bool isLoggedIn = storageAdapter.GetConnection();
            if (!isLoggedIn)
            {
                ELMLogin login = new ELMLogin();
                Application.ShowModalWindow(login);
            }
            // Same login-then-recheck pattern as New; the project browser opens only with a live
            // connection.
            if (storageAdapter.GetConnection())
            {
                OpenPLMProjectView openPLMWindow = new OpenPLMProjectView();
                openPLMWindow.DataContext = new OpenPLMProjectViewModel();
                Application.ShowModelessWindow(openPLMWindow);
            }
        }

        /// <summary>
        /// Saves the Project.
        /// </summary>
        /// <param name="fileName">
        /// It specifies the file name.
        /// </param>
        public void Save(string fileName)
        {
            try
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // Saves the drawing before returning; the file is then copied from the user's PLM
                // folder to a temp copy for upload.
                using (doc.LockDocument())
                {
                    // The document lock is needed to write the database from outside a command
                    // context.
                    doc.Database.SaveAs(doc.Name, true, Autodesk.AutoCAD.DatabaseServices.DwgVersion.Current, doc.Database.SecurityParameters);
                }
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).ToString();
                folderPath += "\\PLM";
                // The source path assumes the drawing lives in %UserProfile%\PLM, as GetFilePath
                // builds it; for fileName "Site.dwg" the copy goes to
                // %UserProfile%\PLM\temp\Site.dwg, overwriting any earlier copy.
                string SourceFile = Path.Combine(folderPath, fileName);
                string tempFolder = folderPath + "\\temp";
                if (!System.IO.Directory.Exists(tempFolder))
                {
                    System.IO.Directory.CreateDirectory(tempFolder);
                }
                string DestinationFile = Path.Combine(tempFolder, fileName);
                System.IO.File.Copy(SourceFile, DestinationFile, true);
                var storageAdapter = PluginManager.Instance.AdapterManager.StorageAdapter as IStorageProjectExplorer;
                // ElmProject must already be set, since its ProjectId selects the server file
                // list.
                var fileList = storageAdapter.GetProjectFileList(ProjectHelper.Instance.ElmProject.ProjectId);
                // Matching is by whole file name, ignoring case; the first match is used.
                var selectedFile = fileList.Where(x => string.Equals(x.fileName, fileName, StringComparison.OrdinalIgnoreCase)).ToList();
                var item = selectedFile.FirstOrDefault();
                // A matching file is updated through SaveAs with its id; otherwise Save uploads a
                // new file under the project id.
                if (item != null)
                {
                    var id = item.id;
                    PluginManager.Instance.AdapterManager.StorageAdapter.SaveAs(DestinationFile, id, fileName, ProjectHelper.Instance.Project.ProjectDesc);
                }
                else
                {
                    PluginManager.Instance.AdapterManager.StorageAdapter.Save(DestinationFile, ProjectHelper.Instance.ElmProject.ProjectId, fileName, ProjectHelper.Instance.Project.ProjectDesc);
                }
                // The temp copy is removed only after a successful upload; if any step above
                // throws, it stays behind.
                System.IO.File.Delete(DestinationFile);
                doc.Editor.WriteMessage("\nSuccessfully saved file into PLM.");
            }
            catch (Exception)
            {
                // Every failure, whether in saving, copying, listing or uploading, surfaces as the
                // same GenericException with a resource message and without the original
                // exception.
                throw new GenericException(CompositeApplicationResource.resErrorWhileUpdatingToPLM);
            }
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
        public string GetFilePath(string filetitle, string filename, string fileformat)
        {
            string userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).ToString();
            string filePath = string.Empty;
            // filetitle is ignored and no dialog appears; an empty fileformat yields an empty
            // path. For "Report" and ".doc" the result is %UserProfile%\PLM\Report.doc.
            if (fileformat != string.Empty)
            {
                filePath = userProfilePath + "\\PLM\\" + filename + fileformat;
            }
            return filePath;
        }

        public bool GetEAPFileToMigrate(string defaultFolderName, out string SelectedFileName)
        {
            // Migrating local .eap files is not available with PLM storage.
            throw new NotSupportedException();
        }

        public string GetImportExcelPath(string defaultFolderName)
        {
            var plmImportViewModel = new Views.PLMImportView();
            var plmImportView = new ViewModels.PLMImportViewModel();
            plmImportViewModel.DataContext = plmImportView;
            // plmImportViewModel holds the view and plmImportView the view model; the modal call
            // blocks until the view closes, after which SelectedFilePath is read from the view
            // model.
            Application.ShowModalWindow(plmImportViewModel);
            return plmImportView.SelectedFilePath;
        }
    }
}
