using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JaldeMex.EAP.Adapter.Models;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// The new project window: the ELM project (one of the list or a new name) that holds the new EAP project, the
    /// EAP project's name and description; Create makes both through ProjectHelper with the network's default
    /// project parameters and opens the project's diagram.
    /// </summary>
    public class SaveProjectViewModel : BaseViewModel
    {
        private readonly ICommand _createCommand;
        private string _elmProjectName;
        private string _projectName;
        private string _projectDescription;

        public SaveProjectViewModel()
        {
            ElmProjectNames = ProjectHelper.Instance.GetElmProjectList().Select(x => x.ProjectName).ToList();
            _createCommand = new DelegateCommand<object>(ExecuteCreateCommand);
        }

        /// <summary>Raised once the project is made, so that the window closes.</summary>
        public event Action ProjectCreated;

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

        /// <summary>
        /// A new project with the network's defaults, as the project parameters' Reset and Update give them.
        /// </summary>
        internal static PluginProject NewProject(string projectName, string projectDescription)
        {
            PluginProject project = new PluginProject { ProjectName = projectName, ProjectDesc = projectDescription };
            ElectricalDistributionNetwork edn = new ElectricalDistributionNetwork();
            SLDElectricalDistributionNetwork sldEdn = new SLDElectricalDistributionNetwork(edn);
            sldEdn.UpdateDefaultValues();
            project.ProjectParameters = sldEdn.SaveProjectParameter(edn);
            return project;
        }

        private void ExecuteCreateCommand(object view)
        {
            try
            {
                ELMProject elmProject = new ELMProject { ProjectName = ElmProjectName, ProjectDesc = ProjectDescription };
                PluginProject project = NewProject(ProjectName, ProjectDescription);
                ProjectHelper.Instance.CreateElmProject(elmProject, project);
                ProjectHelper.Instance.ElmProject = elmProject;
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
