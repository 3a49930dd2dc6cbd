/*
 * Builds a load list spreadsheet for the busbar bunch that the export panel finds. It traces
 * upstream from the source diagram component to choose between an LV and an MV Excel template. It
 * copies that template to a path the user picks, then reopens the copy and writes one row per
 * downstream bunch that holds a NetCable or NetBts component. The saved file is handed to the
 * storage adapter and then passed to the export panel's OpenReport. A progress meter runs across
 * these steps and is stopped on each exit after it starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Autodesk.AutoCAD.Runtime;

namespace JaldeMex.EAP.Plugin.Ribbon.Export
{
    /// <summary>
    /// Keeps the export panel it was built with; the bunch lookup, topology, progress meter calls
    /// and console output all go through that panel.
    /// </summary>
    class LoadListReport
    {
        internal ExportPanel ExportPanel { get; private set; }

        public LoadListReport(ExportPanel er)
        {
            ExportPanel = er;
        }
        internal void Call_ExportLoadList()
        {
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportLoadList, PluginManager.PerformanceMeasureAction.Start);
            FunctionalBlockBuilder.FunctionalBunch mainsource;
            JaldeMex.EAP.SingleLineDiagram.SLDComponent source_SLD;
            // When this returns false the export ends here, before the progress meter is created,
            // so there is nothing to stop.
            var isBusbarbunchBound = this.ExportPanel.EcoRealExport.GetBusbarBunch(out mainsource, out source_SLD);
            if (!isBusbarbunchBound)
                return;
            // Lets pending window messages run before the progress meter appears.
            System.Windows.Forms.Application.DoEvents();
            ProgressMeter progress = new ProgressMeter();
            progress.Start("Exporting,Please Wait...");
            progress.SetLimit(50);
            // The cast throws InvalidCastException if the source component is not an
            // SldComponentTracer.
            var tracer = (JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer)source_SLD;
            var streamcomponents = tracer.TraceStream(new JaldeMex.EAP.SingleLineDiagram.Model.Composites.TraceParam(JaldeMex.EAP.SingleLineDiagram.Model.Composites.StreamTypeEnumeration.Upstream));
            var sourcec = streamcomponents.Where(p => p.NetComponent is FunctionalBlockBuilder.SourceComponent).ToList();

            // The LV template is the default; the first upstream component that is a NetSource
            // switches to the MV template and ends the search.
            string str = "SE Template-LVSource.xltx";
            foreach (var i in sourcec)
            {
                if (i.NetComponent is FunctionalBlockBuilder.NetSource)
                {
                    str = "SE Template-MVSource.xltx";
                    break;
                }
            }
            // Interconnection and capacitor bunches are left out, so they never produce a row.
            var dbunch = new List<FunctionalBlockBuilder.FunctionalBunch>();
            foreach (var i in mainsource.Downstream)
            {
                if (i is FunctionalBlockBuilder.InterConnectionBunch || i is FunctionalBlockBuilder.CapacitorBunch)
                    continue;
                dbunch.Add(i);
            }
            var sourcecomponents = mainsource.Components.ToList();
            // The first component's name is part of both the suggested file name and the stored
            // file name; an empty component list throws here.
            var projectsourcename = sourcecomponents[0].Name;
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ExportLoadList, PluginManager.PerformanceMeasureAction.End);
            var getpath = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath("Export Load List", Project.ProjectHelper.Instance.Project.ProjectName + projectsourcename + "LoadList", ".xlsx");
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 5);
            // A null or empty path means the user cancelled the dialog, so nothing is created.
            if (string.IsNullOrEmpty(getpath))
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                this.ExportPanel.Ribbon.LogToConsole("\n" + Resources.CompositeApplicationResource.resExportCancelled);
                return;
            }
            var inputTemplate = Path.Combine(Common.PathFinder.Instance.ExcelTemplatePath, str);
            // A missing template stops the meter and raises a GenericException that names the full
            // path.
            if (!File.Exists(inputTemplate))
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                var ms = string.Format(Resources.CompositeApplicationResource.resTemplateFileDoesNotExist, inputTemplate);
                throw new Common.GenericException(ms);
            }
            // Create an instance of Excel.
            Application excelApp = new Microsoft.Office.Interop.Excel.Application();

            Workbook wb = excelApp.Workbooks.Open(inputTemplate,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            try
            {
                // Marking the template as saved lets it close without a prompt, and SaveCopyAs
                // writes the copy to the chosen path without changing the template.
                wb.Saved = true;
                wb.SaveCopyAs(getpath);
                wb.Close(null, null, null);
            }
            catch
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                excelApp.Quit();
                // This message is the one logged for any failure while copying, after the template
                // is closed and Excel has quit.
                this.ExportPanel.Ribbon.LogToConsole("\n" + Resources.CompositeApplicationResource.resCantsaveTheFileFileAlreadyOpenedByAnotheruser);
                return;
            }

            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 15);


            try
            {
                wb = excelApp.Workbooks.Open(getpath,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // Excel sheet indexes start at 1, so this is the fourth sheet of the copy.
                Microsoft.Office.Interop.Excel.Worksheet worksheet = wb.Sheets[4];
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 15);
                int cnt = 0;
                // Rows start at 4, so the first written load goes to row 4 and the next to row 5;
                // cnt grows only when a row is written, so skipped bunches leave no gaps.
                const int cnt1 = 4;
                foreach (var connectComp in dbunch)
                {
                    var components = connectComp.Components.ToList();
                    var soldraw = this.ExportPanel.Ribbon.Topology.Connections.Values.ToList();
                    // The first NetLoad in the bunch is matched to its diagram entry by reference
                    // against every connection in the topology.
                    var loadcomp = components.FirstOrDefault(p => p.ComponentType == FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration.NetLoad);
                    var loadsld = soldraw.FirstOrDefault(p => p.NetComponent == loadcomp);
                    var ld = loadcomp.GetProperties(FunctionalBlockBuilder.ColumnDisplayFlag.Library);
                    // The library properties are passed by reference to the diagram decorator's
                    // MigrateToLocal, so the load values read below are the ones after that call.
                    loadsld.Decorator.MigrateToLocal(ref ld);
                    var cbl = new Dictionary<string, string>();
                    JaldeMex.EAP.SingleLineDiagram.SLDComponent cableSLD = null;
                    // Only the first NetCable or NetBts found in the bunch is used; if there is
                    // neither, cableSLD stays null and the bunch gets no row.
                    foreach (var component in components)
                    {
                        if (component is FunctionalBlockBuilder.NetCable)
                        {
                            var cableComp = components.Where(p => p.ComponentType == FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration.NetCable).Cast<FunctionalBlockBuilder.NetCable>().FirstOrDefault();
                            cableSLD = soldraw.FirstOrDefault(p => p.NetComponent == cableComp);
                            cbl = cableComp.GetProperties(FunctionalBlockBuilder.ColumnDisplayFlag.Library);
                            break;
                        }
                        if (component is FunctionalBlockBuilder.NetBts)
                        {
                            var btsComp = components.Where(p => p.ComponentType == FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration.NetBts).Cast<FunctionalBlockBuilder.NetBts>().FirstOrDefault();
                            cbl = btsComp.GetProperties(FunctionalBlockBuilder.ColumnDisplayFlag.Library);
                            cableSLD = soldraw.FirstOrDefault(p => p.NetComponent == btsComp);
                            break;
                        }
                    }
                    if (cableSLD != null)
                    {
                        cableSLD.Decorator.MigrateToLocal(ref cbl);
                        if (loadsld is JaldeMex.EAP.SingleLineDiagram.SLDSocketLoad)
                        {
                            worksheet.Cells[cnt + cnt1, 1] = "SocketLoad";
                        }
                        else
                        {
                            worksheet.Cells[cnt + cnt1, 1] = "PassiveLoad";
                        }
                        // Polarity and Pr must both be present in the load properties; a missing
                        // key throws and the catch below discards the workbook.
                        string polarity = ld["Polarity"];
                        string pr = ld["Pr"];
                        // Letters and spaces are stripped before parsing, so "12.5 kW" becomes
                        // "12.5" and then 12.5; Double.Parse uses the current culture.
                        var trimpr = System.Text.RegularExpressions.Regex.Replace(pr, "[A-Za-z ]", "");
                        double pr1 = Double.Parse(trimpr);
                        // The part after the first colon is kept and "Ph" becomes "P", so a value
                        // such as "Polarity:3Ph" writes "3P"; a value without a colon throws.
                        string pw1 = (polarity.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))[1];
                        worksheet.Cells[cnt + cnt1, 2] = pw1.Replace("Ph", "P");
                        worksheet.Cells[cnt + cnt1, 3] = pr1;
                        worksheet.Cells[cnt + cnt1, 4] = ((FunctionalBlockBuilder.NetLoad)loadcomp).CosPhiRated;
                        worksheet.Cells[cnt + cnt1, 5] = ((FunctionalBlockBuilder.NetLoad)loadcomp).Ku;
                        worksheet.Cells[cnt + cnt1, 14] = loadcomp.Name;
                        string cable = cbl["PhaseConductorCore"];
                        string length = cbl["Length"];
                        // Conductor type (hyphens removed, " Cable" appended) and insulation are
                        // written only for cable drawings, so columns 6 and 8 stay empty for
                        // NetBts rows.
                        if (cableSLD is JaldeMex.EAP.SingleLineDiagram.SLDCable)
                        {
                            string liveconductortype = cbl["LiveConductorType"];
                            worksheet.Cells[cnt + cnt1, 6] = ((liveconductortype.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))[1]).Replace("-", "") + " Cable";
                            string Material = cbl["Insulation"];
                            worksheet.Cells[cnt + cnt1, 8] = (Material.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))[1];
                        }
                        // Length gets the same stripping as Pr, so "25 m" is written as the number
                        // 25.
                        var trim = System.Text.RegularExpressions.Regex.Replace(length, "[A-Za-z ]", "");
                        double length1 = Double.Parse(trim);
                        worksheet.Cells[cnt + cnt1, 7] = (cable.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))[1];
                        worksheet.Cells[cnt + cnt1, 10] = length1;
                        // The protection column depends only on the first component in the bunch:
                        // "CB" for a circuit breaker and "Fuse" for anything else.
                        if (components[0] is FunctionalBlockBuilder.NetCircuitBreaker)
                        {
                            worksheet.Cells[cnt + cnt1, 11] = "CB";
                        }
                        else
                        {
                            worksheet.Cells[cnt + cnt1, 11] = "Fuse";
                        }
                        cnt++;
                    }
                }
                // The filled workbook is saved over the copy and Excel is shut down before the
                // file is handed to storage.
                wb.Saved = true;
                wb.Save();
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                excelApp.Quit();
            }
            catch
            {
                // Any failure while filling discards the unsaved changes and the error is passed
                // on, so the copy made from the template is not stored or opened.
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
                wb.Saved = true;
                wb.Close(Type.Missing, Type.Missing, Type.Missing);
                excelApp.Quit();
                throw;
            }
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 5);

            // The file is stored under the same name that was suggested in the save dialog, with
            // ".xlsx" added.
            PluginManager.Instance.AdapterManager.StorageAdapter.Save(getpath, Project.ProjectHelper.Instance.ElmProject.ProjectId, Project.ProjectHelper.Instance.Project.ProjectName + projectsourcename + "LoadList.xlsx", Project.ProjectHelper.Instance.ElmProject.ProjectDesc);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(progress, 10);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(progress);
            this.ExportPanel.OpenReport(getpath, Resources.CompositeApplicationResource.resLoadListReportHasBbeenGeneratedSuccessfully);
        }
    }
}
