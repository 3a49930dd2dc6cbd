/*
 * Exports the calculation report for the current project as a Word document. It gets the project
 * from the export panel, updates the parallel source bunch mapping on the ribbon topology, and
 * asks the calculation service for a report stream. It then asks the user for a ".doc" path,
 * writes the stream there, and registers the file with the storage adapter. A progress meter is
 * started first and stopped on every exit.
 */
using System.IO;
using JaldeMex.EAP.Plugin.Ribbon.Calculate;
using Autodesk.AutoCAD.Runtime;

namespace JaldeMex.EAP.Plugin.Ribbon.Export
{
    internal class WordReport
    {
        internal ExportPanel ExportPanel { get; private set; }

        internal WordReport(ExportPanel er)
        {
            ExportPanel = er;
        }

        //export EcodialReport
        internal void Call_ExportToEcodialReport()
        {
            System.Windows.Forms.Application.DoEvents();
            ProgressMeter progress = new ProgressMeter();
            progress.Start("Exporting,Please Wait...");
            progress.SetLimit(50);
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportReport, PluginManager.PerformanceMeasureAction.Start);

            // A null project ends the export with only the meter stopped.
            var project = ExportPanel.GetProjectForCalculation("\n" + Resources.CompositeApplicationResource.resExportingPleaseWait);
            if (project == null)
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                return;
            }
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 10);
            ParallelConnectionHelper parallelConnectionHelper = new ParallelConnectionHelper();
            // The mapping is updated from the current topology before the report is requested.
            parallelConnectionHelper.UpdateParallelSourceBunchMappingEngine(ExportPanel.Ribbon.Topology);
            
            var calculationService = PluginManager.Instance.GetCalculationService();
            Stream reportFile = calculationService.ExportToEcodialReport(project);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 20);
            // A null stream is logged as a failed report.
            if (reportFile != null)
            {
                string filePath = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath(Resources.CompositeApplicationResource.resExporteacFile, project.Settings.ProjectName, ".doc");
                // An empty path counts as a cancelled dialog: the stream is closed and nothing is
                // written or stored.
                if (filePath == string.Empty)
                {
                    this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                    this.ExportPanel.Ribbon.LogToConsole("\n" + Resources.CompositeApplicationResource.resExportCancelled);
                    reportFile.Close();
                }
                else
                {
                    this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 5);
                    try
                    {
                        ExportPanel.WriteStream(reportFile, filePath);
                    }

                    catch
                    {
                        this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                        this.ExportPanel.Ribbon.LogToConsole("\n" + Resources.CompositeApplicationResource.resCantsaveTheFileFileAlreadyOpenedByAnotheruser);
                        return;
                    }

                    PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportReport, PluginManager.PerformanceMeasureAction.End);
                    // The written file is registered with the project's ID and description under
                    // the project name plus ".doc".
                    PluginManager.Instance.AdapterManager.StorageAdapter.Save(filePath, Project.ProjectHelper.Instance.ElmProject.ProjectId, project.Settings.ProjectName + ".doc", Project.ProjectHelper.Instance.ElmProject.ProjectDesc);
                    this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 15);
                    this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                    var msg = string.Format(Resources.CompositeApplicationResource.resReportGeneratedTo0WordDocumentFile, filePath);
                    this.ExportPanel.Ribbon.LogToConsole(msg);
                }
            }
            else
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                this.ExportPanel.Ribbon.LogToConsole("\n" + Resources.CompositeApplicationResource.resReportGeneratingFailed);
            }
        }
    }
}
