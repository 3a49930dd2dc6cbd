/*
 * Manages plugin projects on disk and links them to AutoCAD drawings. ProjectHelper is one shared
 * instance that holds the active PluginProject and its .eap path. New and Open set both of these,
 * then open the project's single-line diagram drawing, creating it from SLDTemplate.dwg when it is
 * missing. Later helpers derive the SLD, neutral and foliotage paths from the folder of that .eap
 * path, so New or Open must run first. Projects are grouped under an .elm index of ELMProject
 * entries, each in its own folder; project and index files use XmlSerializer, and a JSON file
 * keeps the recent-projects list.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using Newtonsoft.Json;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;


namespace JaldeMex.EAP.Plugin.Ribbon.Project
{
    /// <summary>
    /// Per-drawing holder for palette sets, stored in ProjectHelper.DwgProjectInfo by document
    /// name. When the drawing begins to close, Doc_BeginDocumentClose closes only the error/warning
    /// palette.
    /// </summary>
    public class ProjectInfo
    {
        private PaletteSet errorWarningViewPaletteSet = null;
        public PaletteSet ErrorWarningViewPaletteSet
        {
            get
            {
                return errorWarningViewPaletteSet;
            }
            set
            {
                errorWarningViewPaletteSet = value;
            }
        }

        private PaletteSet toolPaletteSet = null;
        public PaletteSet ToolPaletteSet
        {
            get
            {
                return toolPaletteSet;
            }
            set
            {
                toolPaletteSet = value;
            }
        }
        private PaletteSet editComponentPaletteSet = null;
        public PaletteSet EditComponentPaletteSet
        {
            get
            {
                return editComponentPaletteSet;
            }
            set
            {
                editComponentPaletteSet = value;
            }
        }

    }

    public class ProjectHelper
    {
        private ELMProject _elmProject = null;
        private PluginProject _project = null;
        private string _fullFileName = string.Empty;
        /// <summary>
        /// Threshold for SaveToRecentFilesList; trimming happens only when the stored list already
        /// holds more entries than this.
        /// </summary>
        private readonly int RECENT_FILES_LIMIT_NUMBER = 10;
        /// <summary>
        /// Keyed by AutoCAD Document.Name. A drawing's entry is removed when that drawing begins to
        /// close, through the handler attached in OpenSLD.
        /// </summary>
        public Dictionary<string, ProjectInfo> DwgProjectInfo = new Dictionary<string, ProjectInfo>();

        /// <summary>
        /// Private, so the instance is reached only through Instance. The thread culture is
        /// switched once, when that instance is built.
        /// </summary>
        private ProjectHelper()
        {
            PluginManager.Instance.ChangeThreadCulture();
        }

        public static ProjectHelper Instance
        {
            get
            {
                return
                ThreadSafeSingleton<ProjectHelper>.Instance;
            }
        }

        public ELMProject ElmProject
        {
            get { return _elmProject; }
            set { _elmProject = value; }
        }

        /// <summary>
        /// Reads the .elm index. A missing folder is created and yields an empty list, as does a
        /// missing file. A file XmlSerializer cannot read raises GenericException naming the path,
        /// in place of the serializer's exception.
        /// </summary>
        public List<ELMProject> GetElmProjectList()
        {
            List<ELMProject> projectList = new List<ELMProject>();

            string FilePath = PathFinder.Instance.ElmProjectFileName;

            string dir = Path.GetDirectoryName(FilePath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                return projectList;
            }
            if (!File.Exists(FilePath))
            {
                return projectList;
            }
            using (TextReader textReader = new StreamReader(FilePath))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(List<ELMProject>));
                try
                {
                    projectList = deserializer.Deserialize(textReader) as List<ELMProject>;
                }
                catch (Exception)
                {
                    string msg = String.Format(CompositeApplicationResource.res0IsStoredInUnsupportedFileFormat, FilePath);
                    throw new GenericException(msg);
                }
            }
            return projectList;
        }

        /// <summary>
        /// Registers elmProject in the .elm index and creates a new .eap project in a folder named
        /// after it, with the extension stripped, beside the index file. Example: ELM name
        /// Plant.elm and EAP name Line1 give &lt;indexFolder&gt;\Plant\Line1.eap.
        /// </summary>
        public void CreateElmProject(ELMProject elmProject, PluginProject eapProject)
        {
            string FilePath = PathFinder.Instance.ElmProjectFileName;

            string projFolderPath = Path.GetDirectoryName(FilePath);
            string projectPath = System.IO.Path.Combine(projFolderPath, Path.GetFileNameWithoutExtension(elmProject.ProjectName));

            String fullFileName = Path.Combine(projectPath, eapProject.ProjectName + ".eap");
            // Checked before anything is written, so an existing project file leaves the folder
            // and the index untouched.
            if (File.Exists(fullFileName))
            {
                string message = String.Format(CompositeApplicationResource.res0AlreadyExistis, fullFileName);
                throw new GenericException(message);
            }
            if (!Directory.Exists(projectPath))
            {
                Directory.CreateDirectory(projectPath);
            }

            //update .elm file
            List<ELMProject> projectList = GetElmProjectList();
            // Matching on ProjectName ignores case, so an existing entry is kept rather than
            // duplicated or replaced. The whole list is still rewritten.
            ELMProject keyElement = projectList.Find(x => x.ProjectName.Equals(elmProject.ProjectName, StringComparison.CurrentCultureIgnoreCase));
            if (keyElement == null)
            {
                projectList.Add(elmProject);
            }
            XmlSerializer serializer = new XmlSerializer(typeof(List<ELMProject>));
            using (TextWriter textWriter = new StreamWriter(FilePath))
            {
                serializer.Serialize(textWriter, projectList);
                textWriter.Close();
            }
            // Overwrite is passed as true, so New skips its own existence check, which was already
            // done above, and creates the SLD drawing.
            New(projectPath, eapProject, true);
        }

        public PluginProject Project
        {
            get
            {
                return _project;
            }
        }

        public string FullFileName
        {
            get
            {
                return _fullFileName;
            }
        }

        #region Public Methods

        /// <summary>
        /// Stamps the project with the application's regulation area, the culture LCID and format
        /// version 17. Open rejects files whose version is below 17.
        /// </summary>
        public void UpdateToCurrentVersion(PluginProject project)
        {
            project.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
            project.LanguageCode = PluginManager.Instance.GetApplicationCulture().LCID;
            project.Version = 17;
        }

        /// <summary>
        /// Creates and opens a project in an existing folder. The associated file names are fixed
        /// as bare names before serializing. _fullFileName is set before CreateSLD because the full
        /// SLD path comes from its folder. With bOverWrite false, an existing .eap raises
        /// GenericException and CreateSLD is skipped, so OpenSLD creates the drawing only if it is
        /// missing. With bOverWrite true, CreateSLD raises GenericException if the drawing already
        /// exists.
        /// </summary>
        public void New(string path, PluginProject project, bool bOverWrite)
        {
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType
                                                    .NewProject, PluginManager.PerformanceMeasureAction.Start);
            UpdateToCurrentVersion(project);

            if (!Directory.Exists(path))
            {
                var msg = String.Format(CompositeApplicationResource.resIsAnInvalidDirectoryName, path);
                throw new GenericException(msg);
            }

            CheckForNullProject(project);
            String fullFileName = System.IO.Path.Combine(path, project.ProjectName + ".eap");
            if (!bOverWrite && File.Exists(fullFileName))
            {
                String msg = string.Format(CompositeApplicationResource.resFileAlreadyExists, fullFileName);
                throw new GenericException(msg);
            }

            /* WUS10655 set SLD, neutral, Foliotage Report file names*/
            project.AssociatedFileInfo.SldFileName = GetSLDFileName(project, false);
            project.AssociatedFileInfo.NeutralFileName = GetNeutralFileName(project, false);
            project.AssociatedFileInfo.FoliotageReportFileName = GetFoliotageFileName(project, false);

            //save project file with empty data    

            XmlSerializer serializer = new XmlSerializer(typeof(PluginProject));
            // StreamWriter replaces any existing file content, so a project saved here holds only
            // the data set so far.
            using (TextWriter textWriter = new StreamWriter(fullFileName))
            {
                serializer.Serialize(textWriter, project);
                textWriter.Close();
            }
            _fullFileName = fullFileName;
            _project = project;
            //create SLD
            if (bOverWrite)
            {
                CreateSLD(_project);
            }

            // OpenSLD will open an existing one, or will create one if not exists as well
            OpenSLD(project);
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType
                                                    .NewProject, PluginManager.PerformanceMeasureAction.End);
        }

        /// <summary>
        /// Writes the active project to the given path and makes that path FullFileName. A path
        /// without an extension gets .eap appended, so Line1 becomes Line1.eap. An active project
        /// from New or Open is needed, because UpdateToCurrentVersion uses it.
        /// </summary>
        public bool Save(string fullFileName)
        {
            UpdateToCurrentVersion(_project);

            // WUS10380: Plugin: Add the project file with extension .eap to avoid its loss after opening them in Code EASY
            if (string.IsNullOrEmpty(System.IO.Path.GetExtension(fullFileName)))
            {
                fullFileName = fullFileName + ".eap";
            }
            if (System.IO.Path.GetExtension(fullFileName).Equals("eap", StringComparison.InvariantCultureIgnoreCase))
            {
                var msg = string.Format(CompositeApplicationResource.resIsAnInvalidProjectFileExtension,
                                        System.IO.Path.GetExtension(fullFileName));
                throw new GenericException(msg);
            }
            XmlSerializer serializer = new XmlSerializer(typeof(PluginProject));
            using (TextWriter textWriter = new StreamWriter(fullFileName))
            {
                serializer.Serialize(textWriter, _project);
                textWriter.Close();
            }

            _fullFileName = fullFileName;
            return true;
        }

        /// <summary>
        /// Loads a project file without making it active. A missing file raises
        /// FileNotFoundException and a file locked by another process raises GenericException. A
        /// Version element holding the text Current is rewritten to 14 and saved to disk before
        /// deserializing, so the file changes even if Open later rejects it.
        /// </summary>
        public PluginProject ReadProject(string fullFileName)
        {
            if (!File.Exists(fullFileName))
            {
                string msg = String.Format(CompositeApplicationResource.resFileDoesNotExist, fullFileName);
                throw new FileNotFoundException(msg);
            }

            if (PluginManager.Instance.IsFileLocked(fullFileName))
            {
                string msg = String.Format(CompositeApplicationResource.resIsAlreadyOpenedByDifferentApplication);
                throw new GenericException(msg);
            }

            PluginProject project = null;

            XDocument document = XDocument.Load(fullFileName);
            XElement rootProject = document.Element("PluginProject");
            XElement versionElement = rootProject.Element("Version");

            if (versionElement != null)
            {
                string versionText = rootProject.Element("Version").Value;
                if (versionText == "Current")
                {
                    versionElement.Value = "14";
                    document.Save(fullFileName);
                }
            }

            using (TextReader textReader = new StreamReader(fullFileName))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(PluginProject));
                try
                {
                    project = deserializer.Deserialize(textReader) as PluginProject;
                }
                catch (Exception)
                {
                    string msg = String.Format(CompositeApplicationResource.resIsStoredInUnsupportedFileFormat, fullFileName);
                    throw new GenericException(msg);
                }
            }

            return project;
        }

        /// <summary>
        /// Reads a project and makes it active. Files below version 17, including ones ReadProject
        /// rewrote from Current to 14, show an information window and return null; the previous
        /// active project and path stay unchanged. Otherwise the project becomes active and its SLD
        /// drawing is opened.
        /// </summary>
        public PluginProject Open(string fullFileName)
        {
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType
                                                    .OpenProject, PluginManager.PerformanceMeasureAction.Start);
            PluginManager.Instance.ChangeThreadCulture();

            PluginProject project = ReadProject(fullFileName);
            if (project.Version < 17)
            {
                string message = String.Format(CompositeApplicationResource.resTheProjectIsStoredWithEarlierVersionOfEcodialPluginCreateNewProjectAndUseTheEcodialMigrateProjectOptionToUpgradeit, project.ProjectName);
                CalculationError calculationError = new CalculationError(message, MsgType.Information, "Project Migration Alert");
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(calculationError);
                return null;
            }
            _project = project;
            _fullFileName = fullFileName;
            OpenSLD(_project);
            
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType
                                                    .OpenProject, PluginManager.PerformanceMeasureAction.End);
            return _project;
        }

        /// <summary>
        /// Returns the stored SLD name or, when that is empty, ProjectName + "SLD.dwg", so project
        /// Line1 gives Line1SLD.dwg. With bFullFileName true, the name is placed in the folder of
        /// FullFileName, the active project's path, and not a path taken from the project argument.
        /// </summary>
        public string GetSLDFileName(PluginProject project, bool bFullFileName)
        {
            string fileName = project.AssociatedFileInfo.SldFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                //provide a default value
                fileName = project.ProjectName + "SLD.dwg";
            }

            if (bFullFileName)
            {
                string folderName = System.IO.Path.GetDirectoryName(FullFileName);
                fileName = System.IO.Path.Combine(folderName, fileName);
            }
            return fileName;
        }

        /// <summary>
        /// Same scheme as GetSLDFileName, with the default suffix FoliotageReport.dwg; for example,
        /// Line1FoliotageReport.dwg.
        /// </summary>
        private string GetFoliotageFileName(PluginProject project, bool bFullFileName)
        {
            /*WUS10655 read the filename from the project.*/
            string fileName = project.AssociatedFileInfo.FoliotageReportFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                //provide a default value
                fileName = project.ProjectName + "FoliotageReport.dwg";
            }

            if (bFullFileName)
            {
                string folderName = System.IO.Path.GetDirectoryName(FullFileName);
                fileName = System.IO.Path.Combine(folderName, fileName);
            }

            return fileName;
        }

        /// <summary>
        /// Same scheme as GetSLDFileName, with the default suffix Neutral.xml; for example,
        /// Line1Neutral.xml.
        /// </summary>
        private string GetNeutralFileName(PluginProject project, bool bFullFileName)
        {
            string fileName = project.AssociatedFileInfo.NeutralFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                //provide a default value
                fileName = project.ProjectName + "Neutral.xml";
            }

            if (bFullFileName)
            {
                string folderName = System.IO.Path.GetDirectoryName(FullFileName);
                fileName = System.IO.Path.Combine(folderName, fileName);
            }

            return fileName;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Guard run before any path is built from ProjectName. Both failures raise
        /// GenericException.
        /// </summary>
        private void CheckForNullProject(PluginProject project)
        {
            if (project == null)
            {
                throw new GenericException(CompositeApplicationResource.resPluginProjectIsPointingToNullValue);
            }
            if (string.IsNullOrEmpty(project.ProjectName))
            {
                throw new GenericException(CompositeApplicationResource.resprojectnameIsPointingToTheNullValue);
            }
        }

        /// <summary>
        /// Copies SLDTemplate.dwg from the blocks folder to the project's full SLD path and returns
        /// that path. It raises GenericException if the drawing already exists or the template is
        /// missing. FullFileName must already be set, because the target folder comes from it.
        /// </summary>
        private string CreateSLD(PluginProject project)
        {
            PluginManager.Instance.ChangeThreadCulture();
            String fileName = GetSLDFileName(project, true);
            if (System.IO.File.Exists(fileName))
            {
                string msg = string.Format(CompositeApplicationResource.resFileAlreadyExists, fileName);
                throw new GenericException(msg);
            }

            string templateFullFileName = System.IO.Path.Combine(PathFinder.Instance.DwgBlocksPath, "SLDTemplate.dwg");
            if (!File.Exists(templateFullFileName))
            {
                String msg = String.Format(CompositeApplicationResource.resSLDTemplateFileDoesNotExists, templateFullFileName);
                throw new GenericException(msg);
            }
            System.IO.File.Copy(templateFullFileName, fileName);

            /* WUS10655 if the SLD File name is empty, create file name using project name*/
            _project.AssociatedFileInfo.SldFileName = GetSLDFileName(project, false);
            return fileName;
        }
        /// <summary>
        /// Opens the SLD drawing, not read-only, after creating it from the template if absent, and
        /// makes it the active document. It then attaches the close handler that clears this
        /// drawing's DwgProjectInfo entry and switches the ribbon to its import state.
        /// </summary>
        private void OpenSLD(PluginProject project)
        {
            CheckForNullProject(project);

            String fullFileName = GetSLDFileName(project, true);

            if (!File.Exists(fullFileName))
            {
                fullFileName = CreateSLD(project);
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.
                 DocumentManager.Open(fullFileName, false);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = doc;
            doc.BeginDocumentClose += new Autodesk.AutoCAD.ApplicationServices.DocumentBeginCloseEventHandler(Doc_BeginDocumentClose);
            PluginManager.Instance.RibbonResource.SetImportState();
        }

        /// <summary>
        /// Runs when a drawing opened by OpenSLD starts closing. It resets the ribbon to the
        /// project-open state, closes a visible error/warning palette for that drawing and removes
        /// the drawing's DwgProjectInfo entry.
        /// </summary>
        private void Doc_BeginDocumentClose(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentBeginCloseEventArgs e)
        {
            PluginManager.Instance.RibbonResource.SetProjectOpenState();
            Autodesk.AutoCAD.ApplicationServices.Document document = sender as Autodesk.AutoCAD.ApplicationServices.Document;
            bool isItPresent = Instance.DwgProjectInfo.ContainsKey(document.Name);
            if (isItPresent == true)
            {
                ProjectInfo tempProInfo = DwgProjectInfo[document.Name];
                if (tempProInfo != null && tempProInfo.ErrorWarningViewPaletteSet != null && tempProInfo.ErrorWarningViewPaletteSet.Visible)
                {
                    tempProInfo.ErrorWarningViewPaletteSet.Visible = false;
                    tempProInfo.ErrorWarningViewPaletteSet.Close();
                }
                DwgProjectInfo[document.Name] = null;
                DwgProjectInfo.Remove(document.Name);
            }
        }

        /// <summary>
        /// Writes text to the active project's neutral file beside the .eap. With bOverWrite false,
        /// an existing file raises GenericException.
        /// </summary>
        public void SaveNeutralFile(string neutralFileContent, bool bOverWrite)
        {
            CheckForNullProject(_project);
            String fullFileName = GetNeutralFileName(_project, true);
            if (!bOverWrite && System.IO.File.Exists(fullFileName))
            {
                string msg = String.Format(CompositeApplicationResource.resFileAlreadyExists, fullFileName);
                throw new GenericException(msg);
            }
            System.IO.File.WriteAllText(fullFileName, neutralFileContent);
        }

        /// <summary>
        /// Rebuilds the foliotage report drawing. Any open document whose file path matches,
        /// ignoring case, is closed without saving. A new database with default drawing contents is
        /// saved over the file, which is then opened and returned.
        /// </summary>
        public Autodesk.AutoCAD.ApplicationServices.Document CreateFoliotageFile()
        {
            String fullFileName = GetFoliotageFileName(_project, true);
            foreach (Autodesk.AutoCAD.ApplicationServices.Document doc in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager)
            {
                if (doc.Database.Filename.Equals(fullFileName, StringComparison.CurrentCultureIgnoreCase))
                {
                    doc.CloseAndDiscard();
                }
            }
            Autodesk.AutoCAD.DatabaseServices.Database db = new Autodesk.AutoCAD.DatabaseServices.Database(true, true);
            SaveFoliotageFile(db, true);
            Autodesk.AutoCAD.ApplicationServices.Document newDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Open(fullFileName, false);
            return newDocument;
        }

        public void SaveFoliotageFile(Autodesk.AutoCAD.DatabaseServices.Database db, bool bOverWrite)
        {
            CheckForNullProject(_project);
            String fullFileName = GetFoliotageFileName(_project, true);
            if (!bOverWrite && System.IO.File.Exists(fullFileName))
            {
                string msg = String.Format(CompositeApplicationResource.resFileAlreadyExists, fullFileName);
                throw new GenericException(msg);
            }
            db.SaveAs(fullFileName, Autodesk.AutoCAD.DatabaseServices.DwgVersion.AC1027);
        }

        /// <summary>
        /// Keeps a JSON list of recent project paths, with the newest placed last. A path already
        /// present, matched exactly, swaps places with the last entry instead of shifting the
        /// others, so reopening A in [A,B,C] gives [C,B,A]. A new path is appended; if the loaded
        /// list already holds more than 10 entries, index 0 is dropped first, so an 11-entry list
        /// stays at 11.
        /// </summary>
        public void SaveToRecentFilesList(string fullProjectFileName)
        {
            string recentprojectfilePath = PathFinder.Instance.RecentProjectsFilePath;
            List<string> filePathList = new List<string>();
            if (File.Exists(recentprojectfilePath))
            {
                string filePaths = File.ReadAllText(recentprojectfilePath);
                filePathList = JsonConvert.DeserializeObject<List<string>>(filePaths);
            }
            if (filePathList.Count > RECENT_FILES_LIMIT_NUMBER)
            {
                filePathList.RemoveAt(0);
            }
            if (filePathList.Contains(fullProjectFileName))//if opening the recently opened project then check the index and replace it with the last index.
            {
                int index = filePathList.IndexOf(fullProjectFileName);
                int lastIndex = filePathList.Count - 1;
                string tempString = filePathList[index];
                filePathList[index] = filePathList[lastIndex];
                filePathList[lastIndex] = tempString;
            }
            else
            {
                filePathList.Add(fullProjectFileName);
            }
            string strrecentfilepaths = JsonConvert.SerializeObject(filePathList);
            File.WriteAllText(recentprojectfilePath, strrecentfilepaths);
        }

        /// <summary>
        /// Returns the stored paths in their saved order, or an empty list when the file does not
        /// exist.
        /// </summary>
        public List<string> GetRecentFilesList()
        {
            string recentprojectfilePath = PathFinder.Instance.RecentProjectsFilePath;
            List<string> filePathList = new List<string>();
            if (File.Exists(recentprojectfilePath))
            {
                string filePaths = File.ReadAllText(recentprojectfilePath);
                filePathList = JsonConvert.DeserializeObject<List<string>>(filePaths);
            }
            return filePathList;
        }
        #endregion
    }
}
