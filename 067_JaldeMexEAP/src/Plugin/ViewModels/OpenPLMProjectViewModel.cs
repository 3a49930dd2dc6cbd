using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// The open project window of the PLM storage: the server's projects and, for the chosen one, its project
    /// (.eap) files. Open downloads the chosen project file and its diagram into the user's PLM folder, where the
    /// PLM save takes them from, and opens the project.
    /// </summary>
    public class OpenPLMProjectViewModel : BaseViewModel
    {
        private readonly ICommand _openCommand;
        private ELMProject _selectedProject;
        private List<ELMProjectFile> _projectFiles = new List<ELMProjectFile>();
        private List<string> _projectFileNames = new List<string>();
        private string _selectedFileName;

        public OpenPLMProjectViewModel()
        {
            ElmProjects = Explorer.GetProjectList();
            _openCommand = new DelegateCommand<object>(ExecuteOpenCommand);
        }

        /// <summary>Raised once the project is open, so that the window closes.</summary>
        public event Action ProjectOpened;

        private static IStorageProjectExplorer Explorer
        {
            get { return (IStorageProjectExplorer)PluginManager.Instance.AdapterManager.StorageAdapter; }
        }

        public List<ELMProject> ElmProjects { get; private set; }

        public ELMProject SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                if (!SetProperty(ref _selectedProject, value, "SelectedProject")) return;
                _projectFiles = value == null ? new List<ELMProjectFile>() : Explorer.GetProjectFileList(value.ProjectId);
                ProjectFileNames = _projectFiles.Where(x => x.fileName != null && x.fileName.EndsWith(".eap", StringComparison.OrdinalIgnoreCase)).Select(x => x.fileName).ToList();
                SelectedFileName = ProjectFileNames.FirstOrDefault();
            }
        }

        public List<string> ProjectFileNames
        {
            get { return _projectFileNames; }
            private set { SetProperty(ref _projectFileNames, value, "ProjectFileNames"); }
        }

        public string SelectedFileName
        {
            get { return _selectedFileName; }
            set { SetProperty(ref _selectedFileName, value, "SelectedFileName"); }
        }

        public ICommand OpenCommand
        {
            get { return _openCommand; }
        }

        private void ExecuteOpenCommand(object view)
        {
            try
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PLM");
                Directory.CreateDirectory(folderPath);
                string eapFile = Download(folderPath, SelectedFileName);
                PluginProject project = ProjectHelper.Instance.ReadProject(eapFile);
                // The diagram comes with the project when the PLM project holds it; else Open makes it from the template.
                if (_projectFiles.Any(x => x.fileName == project.AssociatedFileInfo.SldFileName))
                {
                    Download(folderPath, project.AssociatedFileInfo.SldFileName);
                }
                if (ProjectHelper.Instance.Open(eapFile) == null)
                {
                    return;
                }
                ProjectHelper.Instance.ElmProject = SelectedProject;
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resOpenProjectFailed + Environment.NewLine + ex.Message);
                return;
            }
            ProjectOpened?.Invoke();
        }

        /// <summary>Writes the PLM project's file of that name into the folder, replacing a copy there.</summary>
        private string Download(string folderPath, string fileName)
        {
            ELMProjectFile file = _projectFiles.First(x => x.fileName == fileName);
            string filePath = Path.Combine(folderPath, Path.GetFileName(fileName));
            if (File.Exists(filePath) && PluginManager.Instance.IsFileLocked(filePath))
            {
                throw new Common.GenericException(string.Format(CompositeApplicationResource.resIsAlreadyOpenedByDifferentApplication, filePath));
            }
            using (Stream stream = Explorer.GetProjectFileData(file.id))
            using (FileStream fileStream = File.Create(filePath))
            {
                stream.CopyTo(fileStream);
            }
            return filePath;
        }
    }
}
