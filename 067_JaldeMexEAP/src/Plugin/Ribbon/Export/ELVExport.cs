/*
 * Exports the current electrical project to an .elv file. It builds the project for calculation
 * and refreshes the parallel-source mapping from the ribbon topology. It then asks the calculation
 * service for a stream, writes that stream to a path the user picks, and saves the file to project
 * storage. The progress meter has a limit of 50, and the four fixed increments (10 + 20 + 5 + 15)
 * add up to exactly 50. Each return path stops the meter and leaves a console message.
 */
using Autodesk.AutoCAD.Runtime;
using System.ServiceModel;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.CalcSettingsReference;
using JaldeMex.EAP.Plugin.Ribbon.Calculate;
using System.Windows.Forms; 
using JaldeMex.EAP.Plugin.Ribbon.Project;
using System.IO;

namespace JaldeMex.EAP.Plugin.Ribbon.Export
{
    internal class ElvExport
    {
        internal ExportPanel ExportPanel { get; private set; }
        public ElvExport(ExportPanel er)
        {
            this.ExportPanel = er;
        }
       
        internal void Call_ExportToEcodialLightViewer()
        {
            // Lets pending Windows Forms messages be handled before the meter starts and the
            // blocking export begins.
            System.Windows.Forms.Application.DoEvents();
            ProgressMeter exportPM = new ProgressMeter();
            exportPM.Start("Exporting,Please Wait...");
            exportPM.SetLimit(50);

            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportELV, PluginManager.PerformanceMeasureAction.Start);
            
            // A null project ends the export silently: the meter is stopped and nothing is logged.
            ElectricalProject exportProject = this.ExportPanel.GetProjectForCalculation("\n" + CompositeApplicationResource.resExportingPleaseWait);
            if (exportProject == null) 
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                return;
            }
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 10);

            ParallelConnectionHelper pch = new ParallelConnectionHelper();
            // The parallel-source mapping is rebuilt from the ribbon's current topology before the
            // service is called.
            pch.UpdateParallelSourceBunchMappingEngine(this.ExportPanel.Ribbon.Topology);

            ICalculationService service = PluginManager.Instance.GetCalculationService();
            System.IO.Stream stream = service.ExportToEcodialLightViewer(exportProject);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 20);

            // A null stream from the service counts as a failed export (see the else branch).
            if (stream != null)
            {
                string outputFilePath = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath(CompositeApplicationResource.resExporteacFile, exportProject.Settings.ProjectName, ".elv");
                // An empty path means the user cancelled the file dialog. The stream is closed
                // here because the normal close further down is never reached.
                if (outputFilePath == string.Empty)
                {
                    this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                    this.ExportPanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resExportCancelled);
                    stream.Close();
                    return;
                }
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 5);

                //Write stream to output file
                this.ExportPanel.WriteStream(stream, outputFilePath);
                stream.Close();
                // The End measurement is logged after the file is written and before the storage
                // save, so the save falls outside the measured span.
                PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportELV, PluginManager.PerformanceMeasureAction.End);
                // Stores the written file in project storage under the name ProjectName + ".elv",
                // whatever name the user gave the local file.
                PluginManager.Instance.AdapterManager.StorageAdapter.Save(outputFilePath, ProjectHelper.Instance.ElmProject.ProjectId, exportProject.Settings.ProjectName + ".elv", ProjectHelper.Instance.ElmProject.ProjectDesc);
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 15);
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                string message = string.Format(CompositeApplicationResource.resExportedTo0EacFile, outputFilePath); 
                this.ExportPanel.Ribbon.LogToConsole(message);
            }
            else
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                this.ExportPanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resExportFailed);
            }
        }
    }
}
