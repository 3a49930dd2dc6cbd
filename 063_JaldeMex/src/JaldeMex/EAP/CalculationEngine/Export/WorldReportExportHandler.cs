/*
 * Runs the calculation engine on a project and, if the calculation succeeds, builds the main Word
 * report and returns it as a stream. Export sets up the report generator and starts asynchronous
 * generation of the first split report item. It then polls that item's status until the completion
 * handler stores the stream in memReport and marks the item Success. Both methods share memReport
 * and currentWorkingReportItem, so the handler is subscribed before BuildReportAsync is called. A
 * failed calculation or a missing stream ends in a GenericException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.IO;
using System.Diagnostics;

using JaldeMex.EAP.Common;

using JaldeMex.CustomerSoftware.SRP.Report;
using JaldeMex.CustomerSoftware.SRP.CompositeApplication.Infrastructure.Data;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities;

namespace JaldeMex.EAP.CalculationEngine.Export
{
    class WorldReportExportHandler : ExportHandler
    {
        /// <summary>
        /// Written only by the completion handler; when it is still null after generation, Export
        /// throws instead of returning.
        /// </summary>
        private MemoryStream memReport = null;

        /// <summary>
        /// These four document names go to InitBuilder in this order.
        /// </summary>
        readonly string Srpdoc = "SRP.doc";
        readonly string Cascadingdoc = "Cascading.doc";
        readonly string Discriminationdoc = "Discrimination.doc";
        readonly string Cablesdoc = "Cables.doc";

        /// <summary>
        /// The report item the completion handler marks Success; Export's polling loop watches this
        /// same item.
        /// </summary>
        ReportItem currentWorkingReportItem = null;

        public override Stream Export(ref JaldeMex.CustomerSoftware.Kernel.Controller.KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, EcodialCalculationEngine.CalculationEngine ce)
        {
            // Resetting here means a stream kept from an earlier call cannot be returned when this
            // run produces none.
            memReport = null;
            
            // kc is passed by ref, and its CurrentProject is used for the report. On a failed
            // calculation the report steps are skipped, and the null check below throws.
            JaldeMex.EAP.FunctionalBlockBuilder.EngineResult result = ce.Calculate(ref kc, eapProject);
            
            //Start report only if calculation successful
            if (result.IsCalculationSuccess)
            {
                //Set language
                CultureInfo projectCulture = eapProject.Language;
                
                // The template directory is set from PathFinder before the generator is created.
                ElectricalResourcesResources.Instance.ReportTemplatesDirectory = PathFinder.Instance.ReportTemplatesPath;
                
                //Initialize report generator class
                SRPReportGenerator reportGenerator =
                    new SRPReportGenerator(projectCulture);

                // tempProject and the 2x2 bitmap are used only as arguments to InitBuilder.
                GuiProject tempProject = new GuiProject();

                // Set project name here
                Image dummyImage = new Bitmap(2, 2);
                // The project name from the EAP settings is written onto the network name as its
                // displayed value.
                kc.CurrentProject.CurrentElectricalNetwork.Name.DisplayedValue = eapProject.Settings.ProjectName;

                // Initialize the NetworkSelectivityController if it is missing.
                if (kc.CurrentProject.NetworkSelectivityController == null)
                {
                    // A new controller gets the calculation dictionary before CheckSelectivity
                    // runs; an existing controller is kept unchanged.
                    kc.CurrentProject.NetworkSelectivityController = new NetworkSelectivityController();
                    kc.CurrentProject.NetworkSelectivityController.UpdateComponentCalculationDictionary(kc.CurrentProject.NetworkCalculationController.NetworkComponentCalculationDictionary);
                    kc.CurrentProject.NetworkSelectivityController.CheckSelectivity();
                }
                
              
                //Split report
                List<ReportItem> reports = reportGenerator.SplitReport(kc.CurrentProject,0);
                
                //Init builder
                reportGenerator.InitBuilder(Srpdoc, Cascadingdoc, Discriminationdoc, Cablesdoc,
                    projectCulture, kc.CurrentProject, tempProject, dummyImage, false);
                
                //only main report is generated
                ReportItem reportMain = reports[0];
                // Setting Working before generation starts keeps the polling loop running until
                // the handler sets Success.
                reportMain.Status = ReportGenerationStatus.Working;
                currentWorkingReportItem = reportMain;
                
                //handle end of report generation event
                reportGenerator.ReportGenerationComplete +=
                    new EventHandler<ReportGeneratorEventArgs>(GendocReportBuilder_ReportGenerationComplete);

                //call report generation engine
                reportGenerator.BuildReportAsync("Main",
                    reportMain.Id,
                    reportMain.Type,
                    reportMain.Name,
                    reportMain.SwitchBoards);

                // Polling lasts at most 45 seconds. For example, once 45000 ms have elapsed and
                // the status is still Working, a GenericException is thrown.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                const int pollingmaxsec = 45;
                while (reportMain.Status==ReportGenerationStatus.Working)
                {
                    if(sw.ElapsedMilliseconds >= pollingmaxsec * 1000)
                    {
                        string msg = "Word Report generation function timed out";
                        throw new GenericException(msg);
                    }
                }

            }

            // This check is also reached after a failed calculation, because memReport is still
            // null then.
            if (memReport == null)
            {
                string msgexp = "Word Report Generation Failed";
                throw new GenericException(msgexp);
            }

            return memReport;
        }

        /// <summary>
        /// When the event args are non-null, the handler stores the report stream and rewinds it to
        /// position 0 so the caller reads from the start. It then sets the working item to Success,
        /// which ends Export's polling loop.
        /// </summary>
        private void GendocReportBuilder_ReportGenerationComplete(object sender, ReportGeneratorEventArgs e)
        {
            if (e != null)
            {
                memReport = e.ReportStream;
                memReport.Position = 0;

                currentWorkingReportItem.Status = ReportGenerationStatus.Success;
            }
        }

    }
}
