/*
 * Serves the local-disk storage adapter: it picks project and Excel files through WPF open
 * dialogs, opens the chosen project through ProjectHelper, and saves by queueing AutoCAD's
 * quick-save on the active drawing. Both dialog helpers remember the last used folder in a
 * per-user environment variable whose name the caller passes in. They read that variable before
 * showing the dialog and write the chosen file's folder back after a confirmed choice. The
 * project-explorer members used for server-backed storage return fixed or empty results, or throw
 * for login.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Microsoft.Win32;
using JaldeMex.EAP.Adapter.Framework;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.IO;

namespace JaldeMex.EAP.Plugin.StorageAdapter
{
    public class LocalStorageAdapter : IStorageAdapter, IStorageProjectExplorer
    {
        #region Private Methods
        /// <summary>
        /// Gets the name of the open file.
        /// </summary>
        /// <param name="defaultFolderName"></param>
        /// <param name="selectedFileName"></param>
        /// <returns></returns>
        private bool GetOpenFileName(string defaultFolderName, out string selectedFileName)
        {
            selectedFileName = string.Empty;
            // defaultFolderName is not a folder but the name of the user-level environment
            // variable that holds the last folder used.
            string folder = defaultFolderName;
            // Configure open file dialog box
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The default start folder is the directory of the current ELM project file; it is
            // replaced below when the remembered folder still exists.
            string folderName = System.IO.Path.GetDirectoryName(PathFinder.Instance.ElmProjectFileName);
            string environmentVariableChangeSymbol = Environment.GetEnvironmentVariable(folder, EnvironmentVariableTarget.User);
            // An unset variable yields null and a deleted folder also fails Exists; both are
            // reduced to empty so the default folder stays.
            if (!System.IO.Directory.Exists(environmentVariableChangeSymbol))
            {
                environmentVariableChangeSymbol = string.Empty;
            }

            if (!string.IsNullOrEmpty(environmentVariableChangeSymbol))
            {
                folderName = environmentVariableChangeSymbol;
            }
            // Ensures the start folder exists before the dialog is pointed at it.
            if (!System.IO.Directory.Exists(folderName))
            {
                System.IO.Directory.CreateDirectory(folderName);
            }
            openFileDialog.InitialDirectory = folderName;
            openFileDialog.RestoreDirectory = false;
            openFileDialog.Filter = "Ecodial Plugin Project (.eap)|*.eap|All Files (*.*)|*.*";
            // FilterIndex is 1-based, so the .eap filter is selected first.
            openFileDialog.FilterIndex = 1;

            // Call the ShowDialog method to show the dialog box.
            bool? isOpen = openFileDialog.ShowDialog();

            // ShowDialog returns null or false when the user cancels; selectedFileName then stays
            // empty and nothing is remembered.
            if (isOpen != true)
            {
                return false;
            }
            // Writing the chosen file's folder back to the same user variable makes the next
            // dialog using that name start there, and a user-level variable persists across
            // sessions.
            Environment.SetEnvironmentVariable(folder,
                                     Path.GetDirectoryName(openFileDialog.FileName),
                                     EnvironmentVariableTarget.User);
            // Open document 
            selectedFileName = openFileDialog.FileName;
            return true;
        }

        private bool GetExcelFileName(string defaultFolderName, out string selectedFileName)
        {
            string folder = defaultFolderName;
            selectedFileName = string.Empty;
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Unlike the project dialog there is no fallback folder: with no remembered existing
            // folder, InitialDirectory is left unset and no folder is created.
            string folderName = Environment.GetEnvironmentVariable(folder, EnvironmentVariableTarget.User);
            if (!System.IO.Directory.Exists(folderName))
            {
                folderName = string.Empty;
            }

            if (!string.IsNullOrEmpty(folderName))
            {
                openFileDialog.InitialDirectory = folderName;
            }
            openFileDialog.Filter = "Template Files (.xlsx)|*.xlsx|All Files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            bool? isOpen = openFileDialog.ShowDialog();

            if (isOpen != true)
            {
                return false;
            }
            // Same write-back of the folder as for project files, under the caller's variable
            // name.
            Environment.SetEnvironmentVariable(folder,
                                     System.IO.Path.GetDirectoryName(openFileDialog.FileName),
                                     EnvironmentVariableTarget.User);
            selectedFileName = openFileDialog.FileName;
            return true;
        }
        #endregion
        bool IStorageProjectExplorer.ELMLogin(string username, string password, string baseUrl, string imsUrl)
        {
            // Local storage offers no login; callers must not route login through this adapter.
            throw new NotSupportedException();
        }

        bool IStorageProjectExplorer.GetConnection()
        {
            // Reports connected unconditionally, so code that checks the connection before showing
            // project views goes ahead.
            return true;
        }

        ELMProject IStorageProjectExplorer.CreateProject(ELMProject project)
        {
            // Ignores the argument and returns a blank project.
            return new ELMProject();
        }

        List<ELMProjectFile> IStorageProjectExplorer.GetProjectFileList(string projectId)
        {
            return new List<ELMProjectFile>();
        }

        List<ELMProject> IStorageProjectExplorer.GetProjectList()
        {
            return new List<ELMProject>();
        }

        Stream IStorageProjectExplorer.GetProjectFileData(string fileId)
        {
            // Returns null rather than a stream, so callers get no file data from local storage.
            return null;
        }
      
        /// <summary>
        ///  Creates a new project with initial project values.
        /// </summary>
        void IStorageAdapter.New()
        {
        }

        /// <summary>
        ///  Opens a project.
        /// </summary>
        /// <param name="fileName">
        /// It specifies the Project file name.
        /// </param>
        void IStorageAdapter.Open(string fileName)
        {
            string selectedFileName = string.Empty;
            // Here fileName is passed on as the environment variable name for the remembered
            // folder, not as a file path; a cancelled dialog ends the method with no change.
            if (!GetOpenFileName(fileName, out selectedFileName))
            {
                return;
            }
            // A non-null result from ProjectHelper.Open marks success, and only then is ElmProject
            // rebuilt from the loaded project's name and description.
            if (ProjectHelper.Instance.Open(selectedFileName) != null)
            {
                ProjectHelper.Instance.ElmProject = new ELMProject()
                {
                    ProjectName = ProjectHelper.Instance.Project.ProjectName,
                    ProjectDesc = ProjectHelper.Instance.Project.ProjectDesc
                };
            }
        }

        public string GetImportExcelPath(string defaultFolderName)
        {
            string selectedFileName = string.Empty;
            // Both branches return the same value; a cancelled dialog gives an empty string.
            if (!GetExcelFileName(defaultFolderName, out selectedFileName))
            {
                return selectedFileName;
            }
            return selectedFileName;
        }

        /// <summary>
        ///  Saves the document.
        /// </summary>
        /// <param name="FilePath">
        /// The file or local path.  
        /// </param>
        /// <param name="ProjID">
        /// The Project ID.
        /// </param>
        /// <param name="Projectname">
        /// It specifies the project name.
        /// </param>
        /// <param name="ProjectDes">
        /// It specifies the description of the project.
        /// </param>
        void IStorageAdapter.Save(string FilePath, string ProjID, string Projectname, string ProjectDes)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // All four arguments are ignored. The leading dot runs the built-in command even if it
            // has been redefined, the trailing space acts as Enter, and SendStringToExecute only
            // queues the command, so the save has not yet happened when this returns.
            doc.SendStringToExecute(".qsave ", false, false, false);
        }

        /// <summary>
        /// Saves the document with the specified file name.
        /// </summary>
        /// <param name="filePath">
        /// The file or local path.  
        /// </param>
        /// <param name="FileID">
        /// The Project ID.
        /// </param>
        /// <param name="fileName">
        /// It specifies the project file name.
        /// </param>
        /// <param name="fileDes">
        /// It specifies the description of the project.
        /// </param>
        void IStorageAdapter.SaveAs(string filePath, string FileID, string fileName, string fileDes)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Same as Save: it quick-saves under the drawing's current name and never prompts for
            // a new one.
            doc.SendStringToExecute(".qsave ", false, false, false);
        }

        public bool GetEAPFileToMigrate(string defaultFolderName, out string SelectedFileName)
        {
            // Reuses the project dialog, with its .eap filter and remembered folder.
            return GetOpenFileName(defaultFolderName, out SelectedFileName);
        }
    }
}
