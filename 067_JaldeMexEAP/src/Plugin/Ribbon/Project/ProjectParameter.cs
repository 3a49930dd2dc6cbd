/*
 * Opens the project parameter editor and pushes edited parameters onto the components of the
 * current drawing. Before the editor is shown, the drawing's terminals are synchronized and its
 * topology is rebuilt and stored on the ribbon; the editor's execute event later reads that stored
 * topology. The editor is modeless, so its handler runs outside any command and locks the active
 * document before it changes components.
 */
using System.Collections.Generic;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;



namespace JaldeMex.EAP.Plugin.Ribbon.Project
{
    /// <summary>
    /// Connects the project panel to the parameter editor; the topology it stores on the panel's
    /// ribbon is shared state between opening the editor and applying its values.
    /// </summary>
    internal class ProjectParameter
    {
        /// <summary>
        /// Gets the project ribbon.
        /// </summary>
        /// <value>
        /// The project ribbon.
        /// </value>
        internal ProjectPanel ProjectRibbon { get; private set; }

        /// <summary>
        /// Needs an open project; without one it only prints a prompt to open a project.
        /// </summary>
        public void call_projectParameters()
        {
            PluginProject project = ProjectHelper.Instance.Project;
            if(project != null)
            {

                IList<ElectricalPropertyAttribute> PropertyList = ComponentPropertyManager.Instance.GetCompConfig(typeof(ElectricalDistributionNetwork)).PropertyList;
                ElectricalDistributionNetwork EDN = new ElectricalDistributionNetwork();
                ConfigFactory ConfigFactory = new ConfigFactory();
                SLDElectricalDistributionNetwork SLDMVDis = new SLDElectricalDistributionNetwork(EDN);
                // The default project parameter values are loaded into EDN before
                // ConfigFactory.Create reads from it, so the editor starts from the project's
                // current values.
                SLDMVDis.UpdateProjectParameterDefalutValuesFromProjectManager();
                //re-reference the current drawing
                TerminalSynchronizer ts = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
                List<ComponentInfo> compInfoList = ts.Synchronize();

                //rebuild the topology of the drawing
                TopologyBuilder tb = new TopologyBuilder(HostApplicationServices.WorkingDatabase);
                // This stored topology is what ProcessUpdateProjectParameter walks later; it
                // reflects the drawing as it was when the editor opened.
                ProjectRibbon.Ribbon.Topology = tb.Build(compInfoList);

                NetComponentConfig config = ConfigFactory.Create(EDN, PropertyList);
                ProjectParameterEditorViewModel viewModel = new ProjectParameterEditorViewModel(config);
                // Removing the handler before adding it keeps at most one subscription, so one
                // execute applies the parameters once.
                viewModel.OnExecuteProjectParameter -= UpdateParameterAttribute_OnExecute;
                viewModel.OnExecuteProjectParameter += UpdateParameterAttribute_OnExecute;
                Views.ProjectParameterView view = new Views.ProjectParameterView();
                view.DataContext = viewModel;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModelessWindow(view);
            }
            else
            {
                Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                editor.WriteMessage(Resources.CompositeApplicationResource.resPleaseOpenTheProject);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectParameter"/> class.
        /// </summary>
        /// <param name="pr">The pr.</param>
        public ProjectParameter(ProjectPanel pr)
        {
            this.ProjectRibbon = pr;
        }

        /// <summary>
        /// Handles the execute project parameter event of the view model.
        /// </summary>
        public void UpdateParameterAttribute_OnExecute()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The modeless editor raises its event outside any command, so the document must be
            // locked before components are changed.
            using(document.LockDocument())
            {
                 ProcessUpdateProjectParameter();
            }
        }
        
        /// <summary>
        /// Processes the update project parameter.
        /// </summary>
        private void ProcessUpdateProjectParameter()
        {                 
            // With no topology built yet there is nothing to update, and the call does nothing.
            if(this.ProjectRibbon.Ribbon.Topology != null)
            {
                ProjectParameters projectParameters = ProjectHelper.Instance.Project.ProjectParameters;
                foreach(SLDComponent sldComp in this.ProjectRibbon.Ribbon.Topology.Connections.Values)
                {
                    JaldeMex.EAP.SingleLineDiagram.Model.Composites.SLDProjectParameterPropogator comp = (JaldeMex.EAP.SingleLineDiagram.Model.Composites.SLDProjectParameterPropogator)sldComp;
                    
                    // The checks run in order: a component whose network part is a load gets load
                    // parameters even if it is also a cable or capacitor; components that match
                    // none of the three keep their values.
                    if(sldComp.NetComponent is LoadComponent)
                    {                       
                        comp.SetParameters(projectParameters.LoadParameters);
                    }
                    else if(sldComp is SLDCable)
                    {
                        comp.SetParameters(projectParameters.CablesParameters);
                    }
                    else if(sldComp is SLDCapacitor)
                    {
                        comp.SetParameters(projectParameters.ElectricalNetworkParameters);
                    }
                }
            }
        }
    }
}
