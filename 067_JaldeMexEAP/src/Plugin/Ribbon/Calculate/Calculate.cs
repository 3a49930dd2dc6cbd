/*
 * Runs the electrical calculation for the active drawing's single-line diagram and switches which
 * attribute set the drawing's blocks show. ProcessCalculation synchronizes terminals, builds a
 * topology that it stores on the ribbon, validates it, propagates currents and sends an
 * ElectricalProject to the calculation service channel. On success it writes the results back into
 * the drawing and switches to the solutions view. The view methods walk every entity and flip the
 * "Visibility1" dynamic property of attribute blocks. Call_ViewFoliotage builds a foliotage
 * drawing in a new document from the neutral file on disk, and only runs once IsCalculationDone
 * has been set by a full calculation.
 */
using System.Windows.Forms.Integration;
namespace JaldeMex.EAP.Plugin.Ribbon.Calculate
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Linq;

    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Runtime;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.CalculationServiceReference;
    using JaldeMex.EAP.Plugin.Foliotage;
    using JaldeMex.EAP.Plugin.Resources;
    using JaldeMex.EAP.Plugin.ViewModels;
    using JaldeMex.EAP.Plugin.Views;
    using JaldeMex.EAP.SingleLineDiagram;
    using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using Document = Autodesk.AutoCAD.ApplicationServices.Document;
    using DocumentBeginCloseEventArgs = Autodesk.AutoCAD.ApplicationServices.DocumentBeginCloseEventArgs;
    using Exception = System.Exception;
    using JaldeMex.EAP.Common;
    using JaldeMex.EAP.Plugin.Ribbon.Project;

    /// <summary>
    /// Holds the owning ribbon panel; most error messages, console logging and progress meter
    /// updates go through CalculatePanel and its Ribbon.
    /// </summary>
    internal class Calculate
    {
        /// <summary>
        /// Set to true only when ProcessCalculation reaches the result stage with bAddHandle true,
        /// and never set back to false in this class. Call_ViewFoliotage refuses to run while it is
        /// false, and Call_ViewData uses it to choose the ribbon state.
        /// </summary>
        internal bool IsCalculationDone { get; set; }
        internal CalculatePanel CalculatePanel { get; set; }

        public Calculate(CalculatePanel calcRibbon)
        {
            CalculatePanel = calcRibbon;
        }

        public PropertyContainer GetTransformerSizing(string sr, string maxCurrentDemand, string Vr, string lossesType, string inputConnection, string outputConnection, string technology, bool isLocked)
        {
            PropertyContainer propertyContainer = null;
            ICalculationService channel = PluginManager.Instance.GetCalculationService();

            if (channel == null)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resCouldNotGetTheCalculationServiceChannel, MsgType.Error);
                return propertyContainer;
            }

            TransformerSizingParameter parameter = new TransformerSizingParameter();
            parameter.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
            parameter.Language = PluginManager.Instance.GetApplicationCulture().Name;
            parameter.Sr = Convert.ToDouble(sr); // ApparentPowerNominal
            parameter.MaxCurrentDemand = Convert.ToDouble(maxCurrentDemand); // Maximum current demand
            parameter.Vr = Convert.ToDouble(Vr); // Voltage Rating
            parameter.SrtLocked = isLocked; // SrtLocked
            parameter.LossesType = lossesType; // "LossesType"
            parameter.InputConnection = inputConnection; // "InputConnection"
            parameter.OutputConnection = outputConnection; // "OutputConnection"
            parameter.Insulation = technology; // "Technology"
            propertyContainer = channel.GetTransformerSizing(parameter);
            return propertyContainer;
        }

        /// <summary>
        /// Asks the service for the circuit-breaker solution list for the current regulation area
        /// and UI culture name, and copies the returned sequence into a new list. When no channel
        /// is available it shows an error and returns null.
        /// </summary>
        public List<string> GetCircuitBreakerSolutionValues(string sr, string maxCurrentDemand, string Vr, string lossesType, string inputConnection, string outputConnection, string technology, bool isLocked)
        {
            List<string> values = null;
            ICalculationService channel = PluginManager.Instance.GetCalculationService();

            if (channel == null)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resCouldNotGetTheCalculationServiceChannel, MsgType.Error);
                return values;
            }

            CircuitBreakerSolutionConfig circuitBreakerSolutionConfig = new CircuitBreakerSolutionConfig()
                                                                            {
                                                                                RegulationArea = PluginManager.Instance.GetApplicationRegulationArea(),
                                                                                Language = PluginManager.Instance.GetApplicationCulture().Name
                                                                            };

            var circuitBreakerSolutions = channel.GetCircuitBreakerSolutionValues(circuitBreakerSolutionConfig);
            values = circuitBreakerSolutions.ToList<string>();
            return values;
        }

        /// <summary>
        /// Only entities whose runtime type is exactly BlockReference are considered, because of
        /// the GetType equality, so derived types are skipped. Of those, only blocks whose name
        /// ends in "Att" are changed.
        /// </summary>
        private void SwitchComponentVisibility(Entity ent, Transaction trans, string visibility)
        {
            if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference blockRef = ent as BlockReference;

                var blkName = Utils.Instance.Dwg.GetBlockName(trans, blockRef);
                if (!String.IsNullOrEmpty(blkName))
                {
                    if (blkName.EndsWith("Att"))
                    {
                        DynamicBlockReferencePropertyCollection dbrpc = blockRef.DynamicBlockReferencePropertyCollection;

                        if (dbrpc != null)
                        {
                            try
                            {
                                // A block whose Visibility1 currently reads NOATTRIBUTE is left as
                                // it is, so attributes hidden that way stay hidden across every
                                // view switch.
                                if (
                                    !Utils.Instance.Dwg.GetDynamicProperty(dbrpc, "Visibility1").ToString().Equals(
                                        "NOATTRIBUTE", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    Utils.Instance.Dwg.UpdateDynamicProperty(dbrpc, "Visibility1", visibility);
                                }

                            }
                            catch
                            {
                                // Any failure while reading or updating the property is reported
                                // on the active editor as a parallel-source attribute mismatch and
                                // swallowed, so one bad block does not stop the whole traversal.
                                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                                ed.WriteMessage("\n" + CompositeApplicationResource.resParallelSourceAttributeMismatch);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the traced result into a map from drawing ObjectId to level, covering each
        /// distribution component in every component list of every traced entry. For example, two
        /// entries whose lists hold busbars at levels 1 and 2 give two map entries. Dictionary.Add
        /// throws ArgumentException if the same component id appears twice.
        /// </summary>
        public Dictionary<ObjectId, int> GetBusbarLevelObjectId(Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult)
        {
            Dictionary<ObjectId, int> busbarLevels = new Dictionary<ObjectId, int>();

            foreach (var sldResult in sldTracedResult)
            {
                List<List<SLDComponent>> compLists = sldResult.Value;
                foreach (List<SLDComponent> compList in compLists)
                {
                    foreach (SLDComponent comp in compList)
                    {
                        if (comp is ISLDDistributionComponent)
                        {
                            busbarLevels.Add(comp.ComponentId.Value, comp.LevelColumn.Level);
                        }
                    }
                }
            }

            return busbarLevels;
        }

        /// <summary>
        /// The three wrappers below match the EntityVisitor delegate that TraverseEntities takes,
        /// and each fixes one visibility state name: "SOLUTIONS", "CALC RESULTS" or "Data".
        /// </summary>
        private void SwitchSolutionVisibility(Entity ent, Transaction trans)
        {
            SwitchComponentVisibility(ent, trans, "SOLUTIONS");
        }

        private void SwitchCalcResultsVisibility(Entity ent, Transaction trans)
        {
            SwitchComponentVisibility(ent, trans, "CALC RESULTS");
        }

        private void SwitchDataVisibility(Entity ent, Transaction trans)
        {
            SwitchComponentVisibility(ent, trans, "Data");
        }

        /// <summary>
        /// Shows the calclation error warning.
        /// </summary>
        /// <param name="networkDefectList">The network defect list.</param>
        internal void ShowClaculationErrorWarning(List<NetworkDefect> networkDefectList)
        {
            // An empty list shows nothing; a null list throws NullReferenceException here.
            if (networkDefectList.Count <= 0)
                return;

            // Palettes are kept per document name in ProjectHelper.DwgProjectInfo, so each drawing
            // gets one "Alarms" palette set that is created once and reused on later calls.
            string docName = Application.DocumentManager.MdiActiveDocument.Name;
            ProjectInfo projectInfo = null;
            bool isDataExists = ProjectHelper.Instance.DwgProjectInfo.ContainsKey(docName);

            if (!isDataExists)
            {
                projectInfo = new ProjectInfo();
                var paletteSetGuid = new Guid("804497a5-cd98-4df6-9dc3-af7b17ddbcb3");
                // The palette set is created with a fixed GUID and may only dock at the top or
                // bottom edge.
                projectInfo.ErrorWarningViewPaletteSet = new Autodesk.AutoCAD.Windows.PaletteSet("Alarms", paletteSetGuid);
                projectInfo.ErrorWarningViewPaletteSet.DockEnabled = (Autodesk.AutoCAD.Windows.DockSides.Top | Autodesk.AutoCAD.Windows.DockSides.Bottom);
                var errorsWarninigs = new ErrorsWarninigs();
                errorsWarninigs.DataContext = new ErrorsWarninigsViewModel(networkDefectList);
                // The ElementHost hosts the WPF ErrorsWarninigs view inside the WinForms-based
                // palette and fills it.
                var elementHost = new ElementHost();
                elementHost.AutoSize = true;
                elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
                elementHost.Child = errorsWarninigs;

                projectInfo.ErrorWarningViewPaletteSet.Add("Error", elementHost);
                projectInfo.ErrorWarningViewPaletteSet.Visible = true;
                projectInfo.ErrorWarningViewPaletteSet.Size = new System.Drawing.Size(900, 200);
                projectInfo.ErrorWarningViewPaletteSet.Dock = Autodesk.AutoCAD.Windows.DockSides.Bottom;
                projectInfo.ErrorWarningViewPaletteSet.Name = "Alarms";
                // The entry is registered only after the palette is fully built, so the next call
                // takes the reuse branch.
                ProjectHelper.Instance.DwgProjectInfo.Add(docName, projectInfo);
            }
            else
            {
                projectInfo  = ProjectHelper.Instance.DwgProjectInfo[docName];
                // Remove(0) drops the first palette, which is the view added by an earlier call.
                // The fresh view bound to the new defect list then takes its place, so the set
                // shows only the latest defects.
                projectInfo.ErrorWarningViewPaletteSet.Remove(0);
                projectInfo.ErrorWarningViewPaletteSet.Visible = true;
                var errorsWarninigs = new ErrorsWarninigs();
                errorsWarninigs.DataContext = new ErrorsWarninigsViewModel(networkDefectList);
                var elementHost = new ElementHost();
                elementHost.AutoSize = true;
                elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
                elementHost.Child = errorsWarninigs;
                projectInfo.ErrorWarningViewPaletteSet.Add("Error", elementHost);
            }
            projectInfo.ErrorWarningViewPaletteSet.KeepFocus = true;
        }

        /// <summary>
        /// With bAddHandle true this is a full calculation that writes results into the drawing.
        /// With false it recalculates for a report and stops right after a successful service call,
        /// without touching the drawing's views. Each early exit shows a message and stops the
        /// progress meter.
        /// </summary>
        internal void ProcessCalculation(bool bAddHandle = true)
        {
            if (bAddHandle)
            {
                CalculatePanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resNcalculatingPleaseWait);
            }
            else
            {
                CalculatePanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resRecalculatingForReportPleaseWait);
            }

            // The component edit palette, stored under the fixed key "ComponentProperties", is
            // hidden before calculating. DoEvents then lets the hide and the console message be
            // processed before the long work that follows.
            bool isDataExists = ProjectHelper.Instance.DwgProjectInfo.ContainsKey("ComponentProperties");
            if (isDataExists)
            {
                ProjectInfo projectInfo = ProjectHelper.Instance.DwgProjectInfo["ComponentProperties"];
                if (projectInfo.EditComponentPaletteSet.Visible)
                {
                    projectInfo.EditComponentPaletteSet.Visible = false;
                }
            }

            System.Windows.Forms.Application.DoEvents();

            // Initalize
            ProgressMeter progressBar = new ProgressMeter();
            // The meter is advanced in fixed steps after each stage below rather than per
            // component.
            progressBar.Start(CompositeApplicationResource.resNcalculatingPleaseWait);
            progressBar.SetLimit(50);

            // Build Topology
            TerminalSynchronizer terminalSynchronizer = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
            // Terminals are synchronized first so that TopologyBuilder works from current
            // connection data. The built topology is stored on the Ribbon, where the later
            // propagation, refresh and view steps read it.
            List<ComponentInfo> baseComps = terminalSynchronizer.Synchronize();
            TopologyBuilder topologyBuilder = new TopologyBuilder(HostApplicationServices.WorkingDatabase);
            CalculatePanel.Ribbon.Topology = topologyBuilder.Build(baseComps);

            var sldTracedResult = CalculatePanel.Ribbon.Topology.SldTracedResult;

            // Validate Network
            NetworkValidator networkValidator = new NetworkValidator(HostApplicationServices.WorkingDatabase);
            // Any validation defect aborts the run before old error and warning blocks are
            // deleted, so the marks from the last run stay in the drawing.
            var networkDefectList = networkValidator.Validate(CalculatePanel.Ribbon.Topology, true);
            if (networkDefectList.Count > 0)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resNetworkHasErrorsRunTheNetworkValidationToCheckTheErrors, MsgType.Error);
                CalculatePanel.ProgressMeterStop(progressBar);
                return;
            }

            ErrorWarningHandler errorWarningHandler = new ErrorWarningHandler();
            // Old error and warning blocks are removed so that only defects from this run are
            // marked.
            errorWarningHandler.DeleteErrorWarningBlocks(HostApplicationServices.WorkingDatabase);

            if (CalculatePanel.Ribbon.Topology.Networks.Count <= 0)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resNoNetworksFoundInThisDrawingToCalculate, MsgType.Error);
                CalculatePanel.ProgressMeterStop(progressBar);
                return;
            }

            if (ProjectHelper.Instance.Project == null)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resNoAssetProjectOpenedToCalculate, MsgType.Error);
                CalculatePanel.ProgressMeterStop(progressBar);
                return;
            }

            CalculatePanel.ProgressMeterIncrement(progressBar, 5);

            // Traverse sources
            Dictionary<ObjectId, int> busbarLevels = GetBusbarLevelObjectId(sldTracedResult);
            List<SLDComponent> topologyMap = CalculatePanel.Ribbon.Topology.Connections.Values.ToList<SLDComponent>();
            // Propagation starts from the first value in Connections, cast to
            // SLDCurrentPropagator. An empty Connections throws ArgumentOutOfRangeException, and a
            // first value of another type throws InvalidCastException.
            SLDCurrentPropagator curPropa = (SLDCurrentPropagator)topologyMap[0];
            try
            {
                // A TransformerException is swallowed, so the run continues with whatever values
                // propagation had set up to that point.
                curPropa.Propogate(string.Empty, string.Empty, true, string.Empty, string.Empty, busbarLevels, sldTracedResult, CalculatePanel.Ribbon.Topology);
            }
            catch (TransformerException)
            {
            }
            //update the upstream value in the parallelsource
            var parallelHelper = new ParallelConnectionHelper();
            // Parallel source upstream values, and then breaker Ib values, are derived from the
            // propagated topology, so they must run after Propogate.
            parallelHelper.UpdateParallelSourceBunchMappingEngine(CalculatePanel.Ribbon.Topology);

            // update circuit breaker Ib value
            var circuitBreakerIbPropagator = new SLDCircuitBreakerIbPropagator(CalculatePanel.Ribbon.Topology);
            circuitBreakerIbPropagator.UpdateCircuitBreakerCbValues(HostApplicationServices.WorkingDatabase);

            CalculatePanel.ProgressMeterIncrement(progressBar, 15);

            // Migrate Local Engine objects into Engine objects
            SLDElectricalDistributionNetwork sldElectricalDistributionNetwork = new SLDElectricalDistributionNetwork(new ElectricalDistributionNetwork());
            // Project parameters are converted from the local form to the engine form before they
            // are packed into the ElectricalProject.
            var projectParams = sldElectricalDistributionNetwork.MigrateLocalToEninge(ProjectHelper.Instance.Project.ProjectParameters);

            // Build the electrical project and send to Engine
            ElectricalProject electricalProject = new ElectricalProject(CalculatePanel.Ribbon.Topology.Networks, projectParams, ProjectHelper.Instance.Project.ProjectSettings);
            electricalProject.Language = PluginManager.Instance.GetApplicationCulture();
            // The service receives the same flag that decides below whether the drawing is
            // updated.
            electricalProject.AddHandleFlag = bAddHandle;

            ICalculationService channel = PluginManager.Instance.GetCalculationService();
            if (channel == null)
            {
                CalculatePanel.Ribbon.ShowErrorMessage(CompositeApplicationResource.resCouldNotGetTheCalculationServiceChannel, MsgType.Error);
                CalculatePanel.ProgressMeterStop(progressBar);
                return;
            }

            CalculatePanel.ProgressMeterIncrement(progressBar, 5);
            // The performance start and end marks bracket only the service call.
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.Calculation, PluginManager.PerformanceMeasureAction.Start);
            var result = channel.Calculate(electricalProject);
            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.Calculation, PluginManager.PerformanceMeasureAction.End);

            CalculatePanel.ProgressMeterIncrement(progressBar, 15);
          
            // Defects are shown in the palette and inserted as blocks even when the calculation
            // then fails, so the user can see why it failed.
            if (result.DefectList != null && result.DefectList.Count > 0)
            {
                ShowClaculationErrorWarning(result.DefectList);
                errorWarningHandler.InsertErrorWarningBlocks(
                    HostApplicationServices.WorkingDatabase,
                    result.DefectList);
            }

            CalculatePanel.ProgressMeterIncrement(progressBar, 10);

            // On failure the drawing is switched back to the Data view and the edited component is
            // refreshed; IsCalculationDone is left unchanged.
            if (!result.IsCalculationSuccess)
            {
                CalculatePanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resNcalculationFailed);
                CalculatePanel.ProgressMeterStop(progressBar);
                CalculatePanel.Ribbon.CalculatePanelCall_ViewDataCommand();
                CalculatePanel.Ribbon.EditPanel.CompEdit.RereshCurrentComponent();
                return;
            }

            // A report recalculation ends here, without updating the drawing.
            if (!bAddHandle)
            {
                CalculatePanel.ProgressMeterStop(progressBar);
                return;
            }

            ModelDataFactory mdFactory = new ModelDataFactory();
            IModelDataAdapter modelDataAdapter = mdFactory.Create(ModelDataAdapterEnumeration.NeutralFile);
            // The neutral file XML from the result is converted into model data, which then
            // updates the calculation views and the direct link values in the working database.
            ModelDataInfo modelData = modelDataAdapter.Convert(result.NeutralFileXml.ToString());

            SLDViewsHandler sldViewsHandler = new SLDViewsHandler();
            sldViewsHandler.UpdateCalculationViews(modelData, HostApplicationServices.WorkingDatabase);
            sldViewsHandler.UpdateDirectLinkValues(CalculatePanel.Ribbon.Topology.Networks, HostApplicationServices.WorkingDatabase);
            IsCalculationDone = true;

            PluginManager.Instance.RibbonResource.SetCalculationDoneState();

            // Attribute visibility is refreshed for the current display flag before switching to
            // the solutions view, which then sets CurrentDisplay to SOLUTION.
            CalculatePanel.Ribbon.Topology.RefreshAttributeVisibility(HostApplicationServices.WorkingDatabase, CalculatePanel.Ribbon.CurrentDisplay);
            CalculatePanel.Ribbon.CalculatePanelCall_ViewSolutionsCommand();

            CalculatePanel.ProgressMeterIncrement(progressBar, 5);

            // For each source whose block shows "WithoutSource", its attribute block is set to
            // NOATTRIBUTE. SwitchComponentVisibility then skips it, so those attributes stay
            // hidden in every view.
            foreach (SLDComponent baseComp in CalculatePanel.Ribbon.Topology.Connections.Values)
            {
                if (baseComp is SLDSource)
                {
                    string visibility = Utils.Instance.Dwg.GetDynamicProperty(HostApplicationServices.WorkingDatabase, baseComp.ComponentId.Value, "Visibility1").ToString();
                    if (visibility.Equals("WithoutSource", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Utils.Instance.Dwg.UpdateDynamicProperty(HostApplicationServices.WorkingDatabase, baseComp.AttributeId.Value, "Visibility1", "NOATTRIBUTE");
                    }
                }
            }

            IsCalculationDone = true;
            CalculatePanel.Ribbon.LogToConsole("\n" + CompositeApplicationResource.resNcalculationSuccessful);
            CalculatePanel.ProgressMeterStop(progressBar);
            // The ribbon ends with the solutions button selected, and the edited component is
            // refreshed with the new values.
            PluginManager.Instance.RibbonResource.SetViewState(PluginManager.Instance.RibbonResource.CalculationSolutionButtonId);
            CalculatePanel.Ribbon.EditPanel.CompEdit.RereshCurrentComponent();
        }

        internal void Call_ViewData()
        {
            // The flag is read before the traversal and set back to true afterwards if it was
            // true, so the traversal cannot leave a finished calculation marked as not done.
            bool isIscalculationStatus = IsCalculationDone;
            Utils.Instance.Dwg.TraverseEntities(HostApplicationServices.WorkingDatabase, new EntityVisitor(SwitchDataVisibility));
            if (isIscalculationStatus)
            {
                IsCalculationDone = true;
            }

            // With no calculation done, the ribbon returns to its import state instead of a
            // selected view button.
            if (IsCalculationDone)
            {
                PluginManager.Instance.RibbonResource.SetViewState(PluginManager.Instance.RibbonResource.CalculationDataButtonId);
            }
            else
            {
                PluginManager.Instance.RibbonResource.SetImportState();                
            }
            // CurrentDisplay is what ProcessCalculation passes to RefreshAttributeVisibility, so
            // the chosen view is kept after a recalculation.
            CalculatePanel.Ribbon.CurrentDisplay = ColumnDisplayFlag.DATA;
        }

        /// <summary>
        /// Works like Call_ViewData, but always selects the solutions button whether or not a
        /// calculation has been done.
        /// </summary>
        internal void Call_ViewSolutions()
        {
            bool isIscalculationStatus = IsCalculationDone;
            Utils.Instance.Dwg.TraverseEntities(HostApplicationServices.WorkingDatabase, new EntityVisitor(SwitchSolutionVisibility));
            if (isIscalculationStatus)
            {
                IsCalculationDone = true;
            }

            PluginManager.Instance.RibbonResource.SetViewState(PluginManager.Instance.RibbonResource.CalculationSolutionButtonId);
            CalculatePanel.Ribbon.CurrentDisplay = ColumnDisplayFlag.SOLUTION;
        }

        /// <summary>
        /// Works like Call_ViewSolutions, but sets the "CALC RESULTS" state and selects the results
        /// button.
        /// </summary>
        internal void Call_ViewCalcResults()
        {
            bool isIscalculationStatus = IsCalculationDone;
            Utils.Instance.Dwg.TraverseEntities(HostApplicationServices.WorkingDatabase, new EntityVisitor(SwitchCalcResultsVisibility));
            if (isIscalculationStatus)
            {
                IsCalculationDone = true;
            }

            PluginManager.Instance.RibbonResource.SetViewState(PluginManager.Instance.RibbonResource.CalculationResultButtonId);            
            CalculatePanel.Ribbon.CurrentDisplay = ColumnDisplayFlag.CALCRESULT;
        }

        /// <summary>
        /// The ribbon toggle is called with true on entry and is left that way on the early
        /// returns. It is called with false after generation and with true again when the foliotage
        /// document begins to close.
        /// </summary>
        public void Call_ViewFoliotage()
        {
            PluginManager.Instance.EnableDisableRibbon(true);

            //Check for Neutral File existance
            if (!File.Exists(PathFinder.Instance.NeutralFilePath))
            {
                string message = string.Format(CompositeApplicationResource.resFile0DoesNotExistsRunTheCalculationAndViewTheFoliotageReport, Path.GetFileName(PathFinder.Instance.NeutralFilePath));
                CalculatePanel.Ribbon.ShowErrorMessage(message, MsgType.Information);
                return;
            }

            if (!IsCalculationDone)
            {
                string message = string.Format(CompositeApplicationResource.resRunTheCalculationToViewTheFoliotageReport);
                CalculatePanel.Ribbon.ShowErrorMessage(message, MsgType.Information);
                return;
            }

            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ViewFoliotage, PluginManager.PerformanceMeasureAction.Start);

            //Create a new Document for Foliotage generation (no matter weather document exist or not)
            Document folioDoc = ProjectHelper.Instance.CreateFoliotageFile();
            folioDoc.BeginDocumentClose += FolioDoc_BeginDocumentClose;
            Application.DocumentManager.MdiActiveDocument = folioDoc;

            //Actual Calling Foliotage dll
            IFoliotageGenerator foliotageGenerator = new FoliotageGenerator();
            // The whole neutral file is read into memory as text and passed to Build, which
            // generates the drawing in the now-active foliotage document.
            StreamReader neutFileSr = new StreamReader(PathFinder.Instance.NeutralFilePath);
            string str = neutFileSr.ReadToEnd();
            neutFileSr.Close();
            foliotageGenerator.Build(str);

            PluginManager.Instance.LogPerformanceMeasureAction(PluginManager.PerformanceMeasureType.ViewFoliotage, PluginManager.PerformanceMeasureAction.End);
            Analysis.Instance.AppendData(CompositeApplicationResource.resNeutralFileSuccessfullyConvertedToCadmodelsAt + DateTime.Now.ToString());
            CalculatePanel.Ribbon.LogToConsole(CompositeApplicationResource.resdrawingGeneratedSuccessfully);
                        
            PluginManager.Instance.EnableDisableRibbon(false);
            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            // The save command is queued on the active document without echo and runs after the
            // current command returns.
            curDoc.SendStringToExecute(".ECODIALSAVE\n", false, false, false);
        }

        /// <summary>
        /// Raised when the foliotage document starts closing; it calls the ribbon toggle with true,
        /// reversing the false call made after generation.
        /// </summary>
        void FolioDoc_BeginDocumentClose(object sender, DocumentBeginCloseEventArgs e) 
        {
            PluginManager.Instance.EnableDisableRibbon(true);
        }
    }
}
