/*
 * Builds an Excel workbook for Ecoreal from the drawing's single-line topology.
 * Call_ExportToEcoreal rebuilds the topology from the working database. For each distribution
 * network it takes the first component, resolves its SLD component, and collects one row per
 * upstream protection device (incomer) and per downstream protection device (feeder). Row values
 * come from settings read from an XML file into the instance fields. Those settings are read when
 * a network first has devices on both sides, and read again while the range list is still empty.
 * ExportNetworks fills a copy of the template workbook, saves it to project storage and opens it.
 * GetBusbarBunch is an interactive path that lets the user pick a switchboard block and resolves
 * its bunch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.SingleLineDiagram;
using System.Xml.Linq;
using System.IO;
using JaldeMex.EAP.Plugin.Resources;
using System.Text.RegularExpressions;
using JaldeMex.EAP.SingleLineDiagram.Model;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System.ServiceModel;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Interoperability;
using JaldeMex.EAP.Plugin.CalculationServiceReference;

namespace JaldeMex.EAP.Plugin.Ribbon.Export
{
    internal class EcoRealExport
    {
        internal ExportPanel ExportPanel { get; private set; }
        /// <summary>
        /// Parallel lists: typeofRangeList[i] is the diagram type for rangeList[i]. An empty
        /// rangeList is what triggers ReadXMLDocuments.
        /// </summary>
        private List<string> rangeList = new List<string>();
        private List<string> typeofRangeList = new List<string>();
        /// <summary>
        /// Copied into every row. With whitespace removed, it is checked for "ActualLineAmpacity"
        /// to decide whether a breaker fills ActualLineAmpacity or DeviceNominalRating.
        /// </summary>
        private string methodToDetermineIntensity = string.Empty;
        private string functionType = string.Empty;
        public EcoRealExport(ExportPanel er)
        {
            this.ExportPanel = er;
        }

        /// <summary>
        /// Get network rows
        /// </summary>
        /// <param name="busbar"></param>
        /// <returns></returns>
        internal List<EcorealExcelRow> GetNetworkRows(SLDComponent busbar, JaldeMex.EAP.FunctionalBlockBuilder.FunctionalBunch fb, bool bFirst)
        {
            // Gathers protection components upstream (through GetUpStreamCB) and in each
            // non-interconnection downstream bunch. Rows are produced only when both sides are
            // non-empty; otherwise an empty list is returned.
            List<EcorealExcelRow> allEcorealRows = new List<EcorealExcelRow>();
            List<NetComponent> upStreamCB = GetUpStreamCB(busbar, fb);
            List<NetComponent> downStreamCB = new List<NetComponent>();
            foreach (FunctionalBunch lv1Bunch in fb.Downstream)
            {
                if (lv1Bunch is InterConnectionBunch) continue;
                foreach (NetComponent c in lv1Bunch.Components)
                {
                    if (c is JaldeMex.EAP.FunctionalBlockBuilder.ProtectionComponent)
                        downStreamCB.Add(c);
                }
            }
            if (upStreamCB.Count > 0 && downStreamCB.Count > 0)
            {
                //Load settings from XML
                if (this.rangeList.Count == 0) ReadXMLDocuments();

                List<EcorealExcelRow> upStreamCBRows = GetUpStreamCBRows(upStreamCB);
                List<EcorealExcelRow> downSteamCBRows = GetDownStreamCBRows(downStreamCB);
                // Order depends on position. Take incomer Q1 and feeders Q2, Q3: the first network
                // yields Q2, Q3, Q1, and any later network yields Q1, Q2, Q3.
                if (bFirst)
                {
                    allEcorealRows.AddRange(downSteamCBRows);
                    allEcorealRows.AddRange(upStreamCBRows);
                }
                else
                {
                    allEcorealRows.AddRange(upStreamCBRows);
                    allEcorealRows.AddRange(downSteamCBRows);
                }
            }
            return allEcorealRows;
        }

        internal void ExportNetworks(List<EcorealExcelRow> rows, ProgressMeter exportPM)
        {
            // When no network produced rows, nothing is written and no file dialog is shown.
            if (rows.Count <= 0 ) return; 
            Ecoreal ec = new JaldeMex.EAP.Plugin.SingleLineDiagram.Interoperability.Ecoreal();
            string inputFilePath = JaldeMex.EAP.Common.PathFinder.Instance.EcorealTemplateFileName;
            // A missing template stops the meter and throws. Call_ExportToEcoreal's catch then
            // stops the meter a second time and rethrows.
            if (!File.Exists(inputFilePath))
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);

                string message = string.Format(CompositeApplicationResource.resPathIsInvalid, inputFilePath);
                throw new GenericException(message);
            }
            // The increments 15 + 15 + 15 + 5 add up to the meter limit of 50.
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 15);
            string outputFilePath = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath("Export to Ecoreal", Ribbon.Project.ProjectHelper.Instance.Project.ProjectName, ".xlsx");
            // An empty path means the user cancelled the save dialog.
            if (outputFilePath == string.Empty)
            {
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                this.ExportPanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resExportCancelled);
                return;
            }
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 15);

            ec.ExportToExcel(inputFilePath, outputFilePath, rows);

            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 15);
            // The stored copy is named ProjectName + "EcorialXL.xlsx", whatever local name the
            // user chose.
            PluginManager.Instance.AdapterManager.StorageAdapter.Save(outputFilePath, Ribbon.Project.ProjectHelper.Instance.ElmProject.ProjectId, Ribbon.Project.ProjectHelper.Instance.Project.ProjectName + "EcorialXL.xlsx", Ribbon.Project.ProjectHelper.Instance.ElmProject.ProjectDesc);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterIncrement(exportPM, 5);
            this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
            this.ExportPanel.OpenReport(outputFilePath, CompositeApplicationResource.resEcorealXlReportHasBeenGeneratedSuccessfully);
        }

        private void BuildTopology()
        {
            // The terminal synchronizer reconciles component information from the working database
            // first. TopologyBuilder then replaces Ribbon.Topology, which the FindBunch calls in
            // the row builders rely on afterwards.
            Database db = HostApplicationServices.WorkingDatabase;
            TerminalSynchronizer synchronizer = new TerminalSynchronizer(db);
            List<ComponentInfo> info = synchronizer.Synchronize();

            TopologyBuilder builder = new TopologyBuilder(db);
            this.ExportPanel.Ribbon.Topology = builder.Build(info);
        }

        internal void Call_ExportToEcoreal()
        {
            System.Windows.Forms.Application.DoEvents();
            ProgressMeter exportPM = new ProgressMeter();
            exportPM.Start("Exporting,Please Wait...");
            exportPM.SetLimit(50);

            try
            {
                // Rows from all networks go into one list, so a single workbook is written.
                List<EcorealExcelRow> networkRows = new List<EcorealExcelRow>();
                this.BuildTopology();
                SLDTopology topology = this.ExportPanel.Ribbon.Topology;
                // Only true for the first network, which flips GetNetworkRows to put downstream
                // rows first.
                bool bFirst = true;
                foreach (DistributionBunch network in topology.Networks)
                {
                    // The first component of each network is the one used to resolve the busbar's
                    // SLD component.
                    NetComponent furthestUpstreamBusbarInfeed = network.Components.First() as NetComponent;

                    SLDComponent busbar = topology.FindSLDComponent(furthestUpstreamBusbarInfeed) as SLDComponent;
                    List<EcorealExcelRow> rows = GetNetworkRows(busbar, network, bFirst);
                    networkRows.AddRange(rows);
                    bFirst = false;
                }
                this.ExportNetworks(networkRows, exportPM);
            }
            catch
            {
                // Stops the meter and rethrows with the original stack, so errors from topology
                // building, row building or export reach the caller.
                this.ExportPanel.Ribbon.CalculatePanel.ProgressMeterStop(exportPM);
                throw;
            }
        }

        /// <summary>
        /// Can generate only for bus bar parallel/Upstreambuses
        /// </summary>
        /// <param name="sldComp"></param>
        /// <param name="SelectedBusbar"></param>
        internal List<NetComponent> GetUpStreamCB(SLDComponent sldComp, JaldeMex.EAP.FunctionalBlockBuilder.FunctionalBunch SelectedBusbar)
        {
            // Protection components in the direct upstream bunches come first.
            List<NetComponent> upSteamCB = new List<NetComponent>();
            foreach (JaldeMex.EAP.FunctionalBlockBuilder.FunctionalBunch upstreamBunch in SelectedBusbar.Upstream)
            {
                foreach (NetComponent c in upstreamBunch.Components)
                {
                    if (c is JaldeMex.EAP.FunctionalBlockBuilder.ProtectionComponent)
                        upSteamCB.Add(c);
                }
            }
            // With no upstream bunch, the busbar is fed through a parallel connection. The
            // upstream trace with parallel connections supplies the candidate devices. The cast
            // fails with InvalidCastException if sldComp is not a tracer.
            if (SelectedBusbar.Upstream.Count == 0)
            {
                //Get the Parallel busbars
                //Trace the upstreams with parallel connection
                SldComponentTracer tracer = (SldComponentTracer)sldComp;
                List<SLDComponent> paralleldupstreams = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, null, true));

                List<SLDComponent> paraComps = paralleldupstreams.Where(p => p.NetComponent is JaldeMex.EAP.FunctionalBlockBuilder.DistributionComponent).ToList();
                foreach (SLDComponent paraComp in paraComps)
                {
                    // Skips the selected busbar itself among the traced distribution components.
                    if (sldComp.NetComponent == paraComp.NetComponent) continue;

                    FunctionalBunch bunch = this.ExportPanel.Ribbon.Topology.FindBunch(paraComp.NetComponent);
                    foreach (FunctionalBunch downStreamBunch in bunch.Downstream)
                    {
                        if (downStreamBunch is InterConnectionBunch)
                        {
                            // Walks each interconnection bunch from its last component to its
                            // first and stops at the first component the trace did not reach.
                            // Protection components whose name contains "bis" are skipped.
                            // Example: components [A, Q1, Q1bis] walked in reverse: Q1bis is
                            // traced but skipped, Q1 is traced and added, A is untraced and ends
                            // the walk.
                            foreach (NetComponent comp in Enumerable.Reverse(downStreamBunch.Components))
                            {
                                SLDComponent j = paralleldupstreams.Where(p => p.NetComponent.Name == comp.Name).Cast<SLDComponent>().FirstOrDefault();
                                if (j == null) break;

                                if (!comp.Name.Contains("bis") && comp is JaldeMex.EAP.FunctionalBlockBuilder.ProtectionComponent)
                                {
                                    upSteamCB.Add(comp);
                                }
                            }
                        }
                    }
                    // Only the first parallel distribution component other than the selected one
                    // is examined.
                    break;
                }
            }
            return upSteamCB;
        }

        /// <summary>
        /// Find Busbar Bunch
        /// </summary>
        /// <param name="busbarbunch"></param>
        /// <param name="sldComp"></param>
        /// <returns></returns>
        internal bool GetBusbarBunch(out FunctionalBunch busbarbunch, out SLDComponent sldComp)
        {
            // Returns false when the prompt is cancelled, when the block is not a busbar, BTS
            // distribution or BTS riser, or when no project could be built. Both out values stay
            // null in those cases.
            busbarbunch = null;
            sldComp = null;
            bool success = false;

            Database db = HostApplicationServices.WorkingDatabase;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            PromptEntityOptions pseo = new PromptEntityOptions("\n" + CompositeApplicationResource.resSelectTheSwithboard);
            pseo.SetRejectMessage(CompositeApplicationResource.resSelectedComponentIsInvalid);
            // true in AddAllowedClass also admits classes derived from BlockReference.
            pseo.AddAllowedClass(typeof(BlockReference), true);

            PromptEntityResult per = ed.GetEntity(pseo);
            if (per.Status != PromptStatus.OK) return success;

            string netObjectType = Utils.Instance.Dwg.GetBlockName(db, per.ObjectId);
            bool isBusbar = false;
            bool isDistribution = false;
            bool isRiser = false;
            if (NetBlockNameEnumerator.NetBusbar.ToString() == netObjectType) isBusbar = true;
            if (NetBlockNameEnumerator.NetBtsDistribution.ToString() == netObjectType) isDistribution = true;
            if (NetBlockNameEnumerator.NetBtsRiser.ToString() == netObjectType) isRiser = true;

            if (!(isBusbar || isDistribution || isRiser))
            {
                ed.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                return success;
            }

            ElectricalProject exportProject = this.ExportPanel.GetProjectForCalculation("\n" + CompositeApplicationResource.resExportingPleaseWait);
            if (exportProject == null) return success;

            Dictionary<ObjectId, SLDComponent> connections = this.ExportPanel.Ribbon.Topology.Connections;
            // The picked entity must be a key in the topology's Connections; otherwise the indexer
            // throws KeyNotFoundException.
            sldComp = connections[per.ObjectId];
            busbarbunch = this.ExportPanel.Ribbon.Topology.FindBunch(sldComp.NetComponent);
            success = true;

            return success;
        }

        /// <summary>
        /// Read XML documents from ecoreal settings.xml
        /// </summary>
        private void ReadXMLDocuments()
        {
            // Expects root ExportEcorealSetting with child elements Range and TypeOfRange
            // (comma-separated lists), DefaultMethodToDetermineIntensity and Type.
            try
            {
                String filePath = JaldeMex.EAP.Common.PathFinder.Instance.EcorealSettingsFilePath;

                // The missing-file exception is caught below like any other failure. Fields
                // assigned before a failure keep their new values, and the rest keep their old
                // ones.
                if (!File.Exists(filePath))
                {
                    string message = string.Format(CompositeApplicationResource.resPathIsInvalid, filePath);
                    throw new GenericException(message);
                }
                XDocument xDoc = XDocument.Load(filePath);
                XElement node = xDoc.Element("ExportEcorealSetting");

                //Range data from xml
                string[] ranges = node.Element("Range").Value.Split(',');
                this.rangeList = new List<string>();
                foreach (string c in ranges)
                {
                    // Each entry has newlines removed and is trimmed, so "R1,\n R2 " becomes
                    // ["R1", "R2"].
                    this.rangeList.Add(c.Replace("\n", "").Trim());
                }

                //Typeof range data from xml
                string[] typeofRanges = node.Element("TypeOfRange").Value.Split(',');
                this.typeofRangeList = new List<string>();
                foreach (string c in typeofRanges)
                {
                    this.typeofRangeList.Add(c.Replace("\n", "").Trim());
                }

                //Method to determine Intensity from xml
                this.methodToDetermineIntensity = node.Element("DefaultMethodToDetermineIntensity").Value;

                //Get Function type from xml
                this.functionType = node.Element("Type").Value;

            }
            catch
            {
                // Failures are only reported in the editor, so the export continues with whatever
                // settings are loaded.
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                ed.WriteMessage("\nerror occured ecoreal setting.xml.");
            }
        }

        internal List<EcorealExcelRow> GetUpStreamCBRows(List<NetComponent> upSteamCB)
        {
            // Each upstream device becomes an INCOMER / INC-A row labelled with its own name.
            List<EcorealExcelRow> ecorealUpSteamCB = new List<EcorealExcelRow>();
            foreach (NetComponent c in upSteamCB)
            {
                EcorealExcelRow ecorealRow = new EcorealExcelRow();
                ecorealRow.Name = c.Name;
                ecorealRow.MethodToDetermineIntensity = this.methodToDetermineIntensity;
                ecorealRow.TypicalDiagramType = "INCOMER";
                ecorealRow.TypicalDiagramAssociated = "INC-A";
                ecorealRow.Label1 = c.Name;
                ecorealRow.Type = this.functionType;

                NetCircuitBreaker cb = c as NetCircuitBreaker;
                // Anything that is not a circuit breaker is treated as a fuse combination unit.
                // Its user phase size always goes to ActualLineAmpacity, whatever the intensity
                // method.
                if (cb == null)
                {
                    NetFuseCombinationUnit fuseUnit = c as NetFuseCombinationUnit;
                    ecorealRow.ActualLineAmpacity = fuseUnit.ISizePhaseUser;
                }
                else
                {
                    // Whitespace is stripped first, so a setting written "Actual Line Ampacity"
                    // still matches.
                    if (Regex.Replace(this.methodToDetermineIntensity, @"\s", "").Contains("ActualLineAmpacity"))
                        ecorealRow.ActualLineAmpacity = cb.ISizePhaseUser;
                    else ecorealRow.DeviceNominalRating = cb.Rating;
                }
                // If the device's bunch contains any fuse combination unit, the row becomes FUSE /
                // FUSE-A instead of INCOMER.
                FunctionalBunch bunch = this.ExportPanel.Ribbon.Topology.FindBunch(c);
                if (bunch != null)
                {
                    foreach (NetComponent c1 in bunch.Components)
                    {
                        if (c1 is NetFuseCombinationUnit)
                        {
                            ecorealRow.TypicalDiagramType = "FUSE";
                            ecorealRow.TypicalDiagramAssociated = "FUSE-A";
                            break;
                        }
                    }
                }
                ecorealUpSteamCB.Add(ecorealRow);

            }
            return ecorealUpSteamCB;
        }

        internal List<EcorealExcelRow> GetDownStreamCBRows(List<NetComponent> downSteamCB)
        {
            // Downstream rows start with no diagram type and no label; the range lookup and the
            // bunch scan below fill them in.
            List<EcorealExcelRow> ecorealDownSteamCB = new List<EcorealExcelRow>();
            foreach (NetComponent c in downSteamCB)
            {
                EcorealExcelRow ecorealRow = new EcorealExcelRow();
                ecorealRow.Name = c.Name;
                ecorealRow.MethodToDetermineIntensity = this.methodToDetermineIntensity;
                ecorealRow.Type = this.functionType;

                NetCircuitBreaker cb = c as NetCircuitBreaker;
                if (cb == null)
                {
                    NetFuseCombinationUnit fuseUnit = c as NetFuseCombinationUnit;
                    ecorealRow.ActualLineAmpacity = fuseUnit.ISizePhaseUser.ToString();
                }
                else
                {
                    ecorealRow.Name = c.Name;
                    if (Regex.Replace(methodToDetermineIntensity, @"\s", "").Contains("ActualLineAmpacity"))
                        ecorealRow.ActualLineAmpacity = cb.ISizePhaseUser.ToString();
                    else ecorealRow.DeviceNominalRating = cb.Rating;

                    // The breaker's range is looked up in rangeList, and its index selects the
                    // type. Example: rangeList ["R1", "R2"] and typeofRangeList ["X", "Y"] with
                    // range "R2" give index 1, so the row gets "PCC/Y" and "Y-A".
                    if (this.rangeList.Contains(cb.Range))
                    {
                        int index = Array.IndexOf(this.rangeList.ToArray(), cb.Range);
                        string rangeType = this.typeofRangeList[index].Trim();
                        ecorealRow.TypicalDiagramType = "PCC/" + rangeType;
                        ecorealRow.TypicalDiagramAssociated = rangeType + "-A";
                    }
                }
                // Bunch components are scanned in order, so later components can overwrite what
                // earlier ones set.
                FunctionalBunch bunch = this.ExportPanel.Ribbon.Topology.FindBunch(c);
                if (bunch != null)
                {
                    bool containsMotor = false;
                    foreach (NetComponent c1 in bunch.Components)
                    {
                        if (c1 is NetLoad)
                        {

                            NetLoad load = c1 as NetLoad;
                            ecorealRow.Quantity = load.LoadsNumber;
                            ecorealRow.Label1 = load.Name;
                            // TryParse leaves containsMotor false for any text other than a
                            // boolean, so each load resets the flag from its own ContainsMotor
                            // value.
                            bool.TryParse(load.ContainsMotor, out containsMotor);
                            if (containsMotor)
                            {
                                // Pr is divided by 1000 before formatting, so 7500 becomes "7.5".
                                ecorealRow.PowerForMotor = (Convert.ToDouble(load.Pr) / 1000).ToString();
                                ecorealRow.TypicalDiagramType = "MOTOR";
                                ecorealRow.TypicalDiagramAssociated = "MCC-A";
                            }
                        }
                        else if (c1 is NetFuseCombinationUnit)
                        {
                            // A fuse unit gives MOTOR only if a motor load came earlier in the
                            // same bunch. A motor load that comes after a fuse unit still
                            // overrides FUSE with MOTOR.
                            if (containsMotor) { ecorealRow.TypicalDiagramType = "MOTOR"; ecorealRow.TypicalDiagramAssociated = "MCC-A";} 
                            else
                            {
                                ecorealRow.TypicalDiagramType = "FUSE";
                                ecorealRow.TypicalDiagramAssociated = "FUSE-A";
                            }
                            
                        }
                    }
                }
                ecorealDownSteamCB.Add(ecorealRow);
            }
            return ecorealDownSteamCB;
        }
    }
}
