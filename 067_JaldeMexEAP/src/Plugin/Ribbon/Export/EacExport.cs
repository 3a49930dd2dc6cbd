/*
 * Exports the current electrical project to an .eac file. The owning ExportPanel builds the
 * project, and the calculation service returns the exported content as a stream. The user then
 * picks a destination path, the stream is written there and the file is registered with the
 * storage adapter. An AutoCAD progress meter tracks the steps and is stopped in each of the four
 * outcomes: no project, cancelled dialog, no stream from the service, or success.
 */
using JaldeMex.EAP.Plugin.Resources;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace JaldeMex.EAP.Plugin.Ribbon.Export
{
    internal class EacExport
    {
        internal ExportPanel ExportPanel { get; private set; }
        public EacExport(ExportPanel er)
        {
            this.ExportPanel = er;

        }

        /// <summary>
        /// Runs the whole export on the calling thread. Application.DoEvents first lets pending
        /// window messages be processed before the blocking work starts.
        /// </summary>
        internal void Call_ExportToEcodialDesktop()
        {
            Application.DoEvents();
            Autodesk.AutoCAD.Runtime.ProgressMeter progressMeter = new Autodesk.AutoCAD.Runtime.ProgressMeter();
            progressMeter.Start("Exporting,Please Wait...");
            // The limit of 50 equals the sum of the increments on the success path: 10 + 20 + 5 +
            // 15.
            progressMeter.SetLimit(50);
            FunctionalBlockBuilder.ElectricalProject project = ExportPanel.GetProjectForCalculation("\n" + CompositeApplicationResource.resExportingPleaseWait);
            // A null project means nothing could be assembled for export, so the meter is stopped
            // and the method returns.
            if (project == null)
            {
                ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progressMeter);
                return;
            }
            ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progressMeter, 10);
            JaldeMex.EAP.Plugin.Ribbon.Calculate.ParallelConnectionHelper helper = new JaldeMex.EAP.Plugin.Ribbon.Calculate.ParallelConnectionHelper();
            // Refreshes the parallel-source mapping from the ribbon's topology before the service
            // produces the export.
            helper.UpdateParallelSourceBunchMappingEngine(ExportPanel.Ribbon.Topology);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            Stream iStream = calcService.ExportToEcodialDesktop(project);
            ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progressMeter, 20);
            if (iStream != null)
            {
                string Filename = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath(CompositeApplicationResource.resExporteacFile, project.Settings.ProjectName, ".eac");
                // An empty path from the file dialog is treated as a cancellation. The service
                // stream is still closed on this path.
                if (Filename == string.Empty)
                {
                    ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progressMeter);
                    ExportPanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resExportCancelled);
                    iStream.Close();
                }
                else
                {
                    ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progressMeter, 5);
                    ExportPanel.WriteStream(iStream, Filename);
                    iStream.Close();
                    // Registers the written file with the storage adapter under the current ELM
                    // project's ID and description, with the name ProjectName + ".eac".
                    PluginManager.Instance.AdapterManager.StorageAdapter.Save(Filename, Project.ProjectHelper.Instance.ElmProject.ProjectId, project.Settings.ProjectName + ".eac", Project.ProjectHelper.Instance.ElmProject.ProjectDesc);

                    ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progressMeter, 15);
                    ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progressMeter);
                    string info = String.Format(CompositeApplicationResource.resExportedTo0EacFile, Filename);
                    ExportPanel.Ribbon.LogToConsole(info);
                }
            }
            else
            {
                // A null stream from the service is reported on the console as a failed export.
                ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progressMeter);
                ExportPanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resExportFailed);
            }
        }

    }
}
