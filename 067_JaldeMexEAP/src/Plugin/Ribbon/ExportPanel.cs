/*
 * Groups the export commands of the ribbon and gives them the steps they share. The constructor
 * creates five exporters, and each one gets this panel so it can reach the ribbon and the helpers
 * below. GetProjectForCalculation turns the current AutoCAD drawing into an ElectricalProject. On
 * the way it replaces the ribbon's shared Topology. WriteStream and OpenReport save and present a
 * finished report.
 */
namespace JaldeMex.EAP.Plugin.Ribbon
{
    using JaldeMex.EAP.Plugin.CalculationServiceReference;
    using JaldeMex.EAP.Plugin.Helpers;
    using JaldeMex.EAP.Plugin.Ribbon.Export;
    using JaldeMex.EAP.Plugin.Views;
    using JaldeMex.EAP.SingleLineDiagram;
    using System;
    using System.IO;
    using Forms = System.Windows.Forms;
    using JaldeMex.EAP.Plugin.Resources;
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using Project;
    using System.Collections.Generic;
    using JaldeMex.EAP.Adapter;

    internal class ExportPanel
    {
        internal JaldeMex.EAP.Plugin.Ribbon.SERibbon Ribbon { get; private set; }

        internal EacExport EacExport { get; private set; }

        internal WordReport WordReport { get; private set; }

        internal ElvExport ElvExport { get; private set; }

        internal EcoRealExport EcoRealExport { get; private set; }

        internal LoadListReport LoadListReport { get; private set; }

        /// <summary>
        /// Ribbon is set before the exporters are created, so it is already there if their
        /// constructors use it.
        /// </summary>
        public ExportPanel(Plugin.Ribbon.SERibbon ribbon)
        {
            this.Ribbon = ribbon;
            this.EacExport = new EacExport(this);
            this.WordReport = new WordReport(this);
            this.ElvExport = new ElvExport(this);
            this.EcoRealExport = new EcoRealExport(this);
            this.LoadListReport = new LoadListReport(this);
        }

        /// <summary>
        /// Returns null after showing an error message when validation fails, when there are no
        /// networks, when no project is open or when no calculation service can be reached, so
        /// callers must check for null.
        /// </summary>
        internal ElectricalProject GetProjectForCalculation(string msg)
        {
            this.Ribbon.SetPluginLanguage();
            this.Ribbon.LogToConsole(msg);
            // Handles pending window messages so the logged message can appear before the
            // synchronization below keeps the UI thread busy.
            Forms.Application.DoEvents();

            TerminalSynchronizer tsync = new TerminalSynchronizer(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
            List<ComponentInfo> syncDevices = tsync.Synchronize();

            TopologyBuilder tBuilder = new TopologyBuilder(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
            // Ribbon.Topology is replaced here even when a later check returns null.
            this.Ribbon.Topology = tBuilder.Build(syncDevices);

            var validator = new NetworkValidator(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
            // Any defect at all stops the export; the user is sent to the network validation
            // command for details.
            var defects = validator.Validate(this.Ribbon.Topology, false);
            if (defects.Count > 0)
            {
                this.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.resNetworkHasErrorsRunTheNetworkValidationToCheckTheErrors, MsgType.Error);
                return null;
            }

            ErrorWarningHandler ewh = new ErrorWarningHandler();
            // Old error and warning blocks are removed only after validation passes.
            ewh.DeleteErrorWarningBlocks(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);

            if (this.Ribbon.Topology.Networks.Count <= 0)
            {
                this.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.resNoNetworksFoundInThisDrawingToCalculate, MsgType.Error);
                return null;
            }

            if (ProjectHelper.Instance.Project == null)
            {
                this.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.resNoAssetProjectOpenedToCalculate, MsgType.Error);
                return null;   
            }

            SLDElectricalDistributionNetwork network = new SLDElectricalDistributionNetwork(new ElectricalDistributionNetwork());

            // The SLD network wrapper is used only to convert the open project's parameters into
            // the form the engine expects.
            ProjectParameters projParams = network.MigrateLocalToEninge(ProjectHelper.Instance.Project.ProjectParameters);

            ElectricalProject elecProject = new ElectricalProject(this.Ribbon.Topology.Networks, projParams, ProjectHelper.Instance.Project.ProjectSettings);
            elecProject.AddHandleFlag = false;
            elecProject.Language = PluginManager.Instance.GetApplicationCulture();

            // The service is fetched here only to confirm that it can be reached; it is not
            // attached to the returned project.
            ICalculationService client = PluginManager.Instance.GetCalculationService();

            if (client == null)
            {
                this.Ribbon.ShowErrorMessage(Resources.CompositeApplicationResource.resCouldNotGetTheCalculationServiceChannel, MsgType.Error);
                return null;
            }

            //Change the ProjectName, to filename.
            elecProject.Settings.ProjectName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.Filename);

            // A drawing at C:\Plans\Site.dwg, for example, gives the project name Site.
            return elecProject;
        }

        /// <summary>
        /// Creates or overwrites fileName and copies inputStream into it from the stream's current
        /// position. The caller keeps ownership of inputStream and must dispose of it.
        /// </summary>
        internal void WriteStream(Stream inputStream, string fileName)
        {
            using (FileStream fileStream = File.Create(fileName))
            {
                inputStream.CopyTo(fileStream);
            }
        }

        /// <summary>
        /// With no adapter set, it logs msg followed by the path and opens the file in its default
        /// application. With an adapter, it only logs that the report went to PLM.
        /// </summary>
        internal void OpenReport(string filepath, string msg)
        {
            if (LazySingleton<EAPSettings>.Instance.AdapterType == AdapterEnumeration.NOADAPTER)
            {
                string output = string.Format(msg + "{0}", filepath);
                this.Ribbon.LogToConsole(output);
                System.Diagnostics.Process.Start(filepath);
            }
            else
            {
                this.Ribbon.LogToConsole($"\nsaved to PLM...");
            }
        }
    }
}
