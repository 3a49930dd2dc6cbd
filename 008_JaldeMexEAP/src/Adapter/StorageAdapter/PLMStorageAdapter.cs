/*
 * Implements the storage and project-explorer contracts against remote project storage through one
 * shared ELMConnector. ELMLogin must succeed first, because it stores the connector that every
 * later call reads from the singleton; before that, calls that use the connector fail. Each remote
 * call maps between the connector's Project and SpimFile types and the ELMProject and
 * ELMProjectFile models. Any failure is wrapped in a GenericException that suggests reconnecting.
 * Save and SaveAs read a local file into base64 before upload, while New and Open do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.EstorageConnector;
using JaldeMex.EAP.Adapter.Helpers;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.Adapter.Properties;
using JaldeMex.EAP.Plugin.Helpers;
using System.IO;
using JaldeMex.EAP.Common;


namespace JaldeMex.EAP.Adapter.StorageAdapter
{
    public class PLMStorageAdapter : IStorageAdapter, IStorageProjectExplorer
    {
        #region IStorageProjectExplorer Implementation

        /// <summary>
        /// A new connector is built for the given URLs and kept only when authentication returns a
        /// non-empty token. On failure the connector and credentials stored earlier stay in place
        /// and false is returned.
        /// </summary>
        bool IStorageProjectExplorer.ELMLogin(string username, string password, string baseUrl, string imsUrl)
        {
            bool loggedin = true;
            EstorageConnector.EstorageConnector connector = new JaldeMex.EAP.EstorageConnector.EstorageConnector(baseUrl, imsUrl);
            string token = connector.Authenticate(username, password);

            if (string.IsNullOrEmpty(token))
                loggedin = false;
            else
            {
                //Store the current connection for further operation.
                LazySingleton<ELMConnector>.Instance.Connector = connector;
                LazySingleton<ELMConnector>.Instance.SetCredentials(username, password);
            }

            return loggedin;
        }

        /// <summary>
        /// Reports only whether a connector has ever been stored; it does not check whether the
        /// session has timed out.
        /// </summary>
        bool IStorageProjectExplorer.GetConnection()
        {
            bool blnconn = true;
           
            if (LazySingleton<ELMConnector>.Instance.Connector == null)
                blnconn = false;

            return blnconn;
        }

        /// <summary>
        /// The caller's object is updated in place with the id the server assigns, then returned. A
        /// missing connector raises a null reference inside the try, and it surfaces as the same
        /// GenericException as a server error.
        /// </summary>
        ELMProject IStorageProjectExplorer.CreateProject(ELMProject project)
        {
            EstorageConnector.Project epProject = new EstorageConnector.Project();

            try
            {
                epProject.title = project.ProjectName;
                epProject.description = project.ProjectName;

                // The id is the one the server gives the created project.
                project.ProjectId = LazySingleton<ELMConnector>.Instance.Connector.CreateProject(epProject).id;
            }
            catch
            {
                throw new GenericException("Error occured while create project in PLM.try reconnecting to PLM again.");
            }
           

            return project;
        }

        /// <summary>
        /// Copies the name, description and id of each remote file into a new list; an empty remote
        /// list gives an empty result.
        /// </summary>
        List<ELMProjectFile> IStorageProjectExplorer.GetProjectFileList(string projectId)
        {

            List<ELMProjectFile> lstProjectFiles = new List<ELMProjectFile>();
            try
            {
                 List<SpimFile> lstSpimFiles = LazySingleton<ELMConnector>.Instance.Connector.GetFileListFromProject(projectId);


                foreach (SpimFile epFile in lstSpimFiles)
                {
                    ELMProjectFile projFile = new ELMProjectFile();
                    projFile.fileName = epFile.fileName;
                    projFile.description = epFile.description;
                    projFile.id = epFile.id;
                    lstProjectFiles.Add(projFile);
                }       
            }
            catch
            {
                throw new GenericException("Error occured while getting project file list from PLM.try reconnecting to PLM again.");
            }


            return lstProjectFiles;
        }

        /// <summary>
        /// Does the same mapping for projects, with the remote title becoming ProjectName.
        /// </summary>
        List<ELMProject> IStorageProjectExplorer.GetProjectList()
        {
            List<ELMProject> lstProjects = new List<ELMProject>();
            try
            {
                List<EstorageConnector.Project> lstEpProjects = LazySingleton<ELMConnector>.Instance.Connector.GetProjectsForUser();


                foreach (EstorageConnector.Project epProject in lstEpProjects)
                {
                    ELMProject project = new ELMProject();
                    project.ProjectId = epProject.id;
                    project.ProjectName = epProject.title;
                    project.ProjectDesc = epProject.description;
                    lstProjects.Add(project);
                }
            }
            catch
            {
                throw new GenericException("Error occured while getting project list from PLM.try reconnecting to PLM again.");
            }


            return lstProjects;
        }


        /// <summary>
        /// Returns the stream from the connector's raw file unchanged; this method does not close
        /// it.
        /// </summary>
        Stream IStorageProjectExplorer.GetProjectFileData(string fileId)
        {
            RawSpimFile spimFile = new RawSpimFile();
            try
            {
                spimFile = LazySingleton<ELMConnector>.Instance.Connector.GetFileDataFromProject(fileId);
            }
            catch
            {
                throw new GenericException("Error occured while getting file data from PLM.try reconnecting to PLM again.");
            }


            return spimFile.fileData;
        }
        #endregion

        #region IStorageAdapter Implementation


        void IStorageAdapter.New()
        {
        }

        void IStorageAdapter.Open(string fileName)
        {
        }

        /// <summary>
        /// Uploads the local file at FilePath as a new file in project ProjID, using Projectname
        /// and ProjectDes as the file's name and description.
        /// </summary>
        void IStorageAdapter.Save(string FilePath, string ProjID, string Projectname, string ProjectDes)
        {
             try
             {
                 SpimFile spimFile = GetSpimFile(FilePath, Projectname, ProjectDes);

                     LazySingleton<ELMConnector>.Instance.Connector.AddFileToProject(spimFile, ProjID);
             }
             catch
             {
                 throw new GenericException("Error occured while saving file to PLM. try reconnecting to PLM again.");
             }
        }

        public bool GetEAPFileToMigrate(string defaultFolderName, out string SelectedFileName)
        { throw new NotSupportedException(); }

        /// <summary>
        /// Unlike Save, it passes FileID, the id of a remote file, to SaveFileToProject instead of
        /// a project id.
        /// </summary>
        public void SaveAs(string filePath, string FileID, string fileName, string fileDes)
        {
            try
            {
                SpimFile spimFile = GetSpimFile(filePath, fileName, fileDes);

                LazySingleton<ELMConnector>.Instance.Connector.SaveFileToProject(spimFile, FileID);
            }
            catch
            {
                throw new GenericException("Error occured while saving file to PLM. try reconnecting to PLM again.");
            }
        }

        string IStorageAdapter.GetImportExcelPath(string defaultFolderName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the whole file into a SpimFile for upload; the file must already exist because it
        /// is opened with FileMode.Open.
        /// </summary>
        private SpimFile GetSpimFile(string filePath, string fileName, string fileDes)
        {
            FileStream fileStream = File.Open(filePath, FileMode.Open);
            SpimFile spimFile = new SpimFile();
            spimFile.fileName = fileName;
            spimFile.description = fileDes;
            spimFile.encodedData = SpimFile.ReadToBase64String(fileStream);

            // The check looks for each substring anywhere in the lower-cased path, so "plan.DWG"
            // gets the CAD type and every other file is labelled as an Excel workbook.
            if (filePath.ToLower().Contains(".dwg") ||
                filePath.ToLower().Contains(".eac") ||
                filePath.ToLower().Contains(".elv"))
            {
                spimFile.mimeType = "application/acad";
            }
            else
            {
                spimFile.mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            fileStream.Close();
            fileStream.Dispose();
            return spimFile;
        }

        #endregion


    }
}
