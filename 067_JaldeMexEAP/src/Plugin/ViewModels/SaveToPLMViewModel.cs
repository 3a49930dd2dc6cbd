using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// The new project window of the PLM storage: the PLM project (one of the server's list or a new name, made on
    /// the server) that holds the new EAP project, its name and description. Create makes the project with the
    /// network's default parameters in the user's PLM folder, where the PLM save takes its files from, opens its
    /// diagram, and uploads the project file into the PLM project.
    /// </summary>
    public class SaveToPLMViewModel : BaseViewModel
    {
        private readonly ICommand _createCommand;
        private string _elmProjectName;
        private string _projectName;
        private string _projectDescription;

        public SaveToPLMViewModel()
        {
            ElmProjects = Explorer.GetProjectList();
            ElmProjectNames = ElmProjects.Select(x => x.ProjectName).ToList();
            _createCommand = new DelegateCommand<object>(ExecuteCreateCommand);
        }

        /// <summary>Raised once the project is made, so that the window closes.</summary>
        public event Action ProjectCreated;

        private static IStorageProjectExplorer Explorer
        {
            get { return (IStorageProjectExplorer)PluginManager.Instance.AdapterManager.StorageAdapter; }
        }

        private List<ELMProject> ElmProjects { get; set; }

        public List<string> ElmProjectNames { get; private set; }

        public string ElmProjectName
        {
            get { return _elmProjectName; }
            set { SetProperty(ref _elmProjectName, value, "ElmProjectName"); }
        }

        public string ProjectName
        {
            get { return _projectName; }
            set { SetProperty(ref _projectName, value, "ProjectName"); }
        }

        public string ProjectDescription
        {
            get { return _projectDescription; }
            set { SetProperty(ref _projectDescription, value, "ProjectDescription"); }
        }

        public ICommand CreateCommand
        {
            get { return _createCommand; }
        }

        private void ExecuteCreateCommand(object view)
        {
            try
            {
                ELMProject elmProject = ElmProjects.Find(x => x.ProjectName == ElmProjectName)
                    ?? Explorer.CreateProject(new ELMProject { ProjectName = ElmProjectName, ProjectDesc = ProjectDescription });
                PluginProject project = SaveProjectViewModel.NewProject(ProjectName, ProjectDescription);
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PLM");
                Directory.CreateDirectory(folderPath);
                ProjectHelper.Instance.New(folderPath, project, true);
                ProjectHelper.Instance.ElmProject = elmProject;
                string fileName = Path.GetFileName(ProjectHelper.Instance.FullFileName);
                PluginManager.Instance.AdapterManager.StorageAdapter.Save(ProjectHelper.Instance.FullFileName, elmProject.ProjectId, fileName, ProjectDescription);
            }
            catch (Exception ex)
            {
                ShowErrorMessage(CompositeApplicationResource.resNewProjectFailed + Environment.NewLine + ex.Message);
                return;
            }
            ProjectCreated?.Invoke();
        }
    }
}
