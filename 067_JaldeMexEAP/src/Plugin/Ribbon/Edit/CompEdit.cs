/*
 * Lets the user pick a single-line-diagram block in the AutoCAD drawing, edit its properties in a
 * docked palette, and pushes each edited value back into the drawing and the network topology.
 * Call_EditComponent prompts for a block. GetNetCompConfig resolves it to an SLDComponent in the
 * ribbon's topology and builds its property configuration, and ProccessComponentEditorViewModel
 * hosts an editor view model in the shared "ComponentProperties" palette set. The selected
 * component is kept in compEditSelected, which every event handler reads and some replace.
 * View-model PropertyChanged events flow into ProcessAttributeChange, which dispatches by property
 * name to propagators, while ModelInteractionEvent requests either return a traced value or
 * rebuild the palette in another view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
     
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Windows;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.Helpers;
    using JaldeMex.EAP.Plugin.Resources;
    using JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics;
    using JaldeMex.EAP.Plugin.Views;
    using JaldeMex.EAP.SingleLineDiagram;
    using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
    using ViewModels;
    using ViewModels.EditorModels;
    using Views;

    using Rectangle = SingleLineDiagram.Graphics.Rectangle;
    using JaldeMex.EAP.Plugin.Ribbon.Project;
    using JaldeMex.EAP.Common;
    using JaldeMex.EAP.SingleLineDiagram;
    /// <summary>
    /// Holds one edit session at a time. compEditSelected and the palette contents are replaced on
    /// each new selection or view switch, and the same handlers are attached to every editor view
    /// model this class creates.
    /// </summary>
    internal class CompEdit
    {
        /// <summary>
        /// Panel that owns this editor. Through EditRibbon.Ribbon the class reaches the shared
        /// Topology, the IsTopologyBuildRequired flag, message display and the calculation panel.
        /// </summary>
        internal Ribbon.EditPanel EditRibbon { get; private set; }
        /// <summary>
        /// Component currently shown in the editor. GetNetCompConfig sets it,
        /// ComponentTypeAttributeChange swaps it for the replacement after a type change, and
        /// RereshCurrentComponent re-resolves or clears it. While it is null,
        /// ProcessAttributeChange throws instead of editing.
        /// </summary>
        private SLDComponent compEditSelected = null;

        /// <summary>
        /// Assigned only when a new palette set is created; the reuse branch binds the new control
        /// to its argument without touching this field.
        /// </summary>
        private EditorBaseViewModel ebvm = null;

        /// <summary>
        /// //Constructor
        /// </summary>
        /// <param name="er"></param>
        public CompEdit(EditPanel er)
        {
            // Only stores the owning panel; no topology or palette work happens until
            // Call_EditComponent runs.
            EditRibbon = er;
        }

        /// <summary>
        /// Entry point for editing; nothing happens if the pick is cancelled or rejected. Events
        /// are subscribed before InitializeAfterConstructor, so change notifications raised while
        /// the view model initializes already reach this class.
        /// </summary>
        public void Call_EditComponent()
        {
            var editselectComp = ProcessEditComponent();
            if (editselectComp != null)
            {
                EditorViewModelFactory factory = new EditorViewModelFactory();
                // None is passed here; the view-switch handlers further down pass their own
                // command to the same factory instead.
                EditorBaseViewModel editorViewModel = (EditorBaseViewModel)factory.Create(editselectComp, ModelInteractionCommand.None);
                this.SubscribeModelEvents(editorViewModel);
                editorViewModel.InitializeAfterConstructor();
                // Hosts the view model in the palette, creating a palette set or reusing a visible
                // one.
                this.ProccessComponentEditorViewModel(editorViewModel);
            }
        }

        /// <summary>
        /// Prompts for one block reference, checks its block name against NetBlockNameEnumerator
        /// and returns the component configuration. Returns null when the prompt does not end with
        /// OK or the block is not a known component.
        /// </summary>
        private NetComponentConfig ProcessEditComponent()
        {
            Editor ed;
            ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("\n" + JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resnselectComponentToEdit);
            // SetRejectMessage has to come before AddAllowedClass; the AutoCAD prompt API throws
            // if a class filter is added without a reject message.
            peo.SetRejectMessage(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            // With exactMatch set to true only BlockReference itself is accepted, not types
            // derived from it; any other pick shows the reject message and the prompt repeats.
            peo.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult res = ed.GetEntity(peo);

            // A cancelled prompt or any other non-OK status ends the command silently, with no
            // message written.
            if (res.Status != PromptStatus.OK)
            {
                return null;
            }

            string blockName = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, res.ObjectId);

            // Enum.IsDefined compares the string with the member names case-sensitively, so a
            // block name that differs from a member only by letter case is rejected with a
            // message.
            if (!Enum.IsDefined(typeof(NetBlockNameEnumerator), blockName))
            {
                ed.WriteMessage("\n" + JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resNselectedInvalidEntity);
                return null;
            }

            // The configuration is built before the highlight is drawn, so an exception during
            // topology lookup ends the command before anything is drawn.
            var compConfig = this.GetNetCompConfig(res.ObjectId);
            var ent = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, res.ObjectId, OpenMode.ForRead);
            // The rectangle spans the block's geometric extents, from MinPoint to MaxPoint, and is
            // drawn through the editor as a marker around the picked component.
            Rectangle rectInMs = new JaldeMex.EAP.Plugin.SingleLineDiagram.Graphics.Rectangle(ent.GeometricExtents.MinPoint, ent.GeometricExtents.MaxPoint);
            rectInMs.Draw(ed, 6);
            return compConfig;
        }

        /// <summary>
        /// Resolves a drawing object to its SLDComponent and builds the NetComponentConfig the
        /// editor factory consumes. Terminals are synchronized on every call; the topology is
        /// rebuilt only when the ribbon flags it as stale, and the flag is cleared afterwards so
        /// later calls reuse the same Topology.
        /// </summary>
        public NetComponentConfig GetNetCompConfig(ObjectId objid)
        {
            JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer terminalSynchronizer = new JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
            // Synchronize runs against the working database on each call, before any rebuild
            // decision is made.
            var compInfo = terminalSynchronizer.Synchronize();
            
            if (this.EditRibbon.Ribbon.IsTopologyBuildRequired)
            {
                var topologyBuilder = new JaldeMex.EAP.SingleLineDiagram.TopologyBuilder(HostApplicationServices.WorkingDatabase);
                this.EditRibbon.Ribbon.Topology = topologyBuilder.Build(compInfo);
                this.EditRibbon.Ribbon.IsTopologyBuildRequired = false;
            }

            // The id has to be a key of Connections; the Dictionary indexer throws
            // KeyNotFoundException for an object that is not part of the topology.
            Dictionary<ObjectId, SLDComponent> connectionsInfo = this.EditRibbon.Ribbon.Topology.Connections;
            compEditSelected = connectionsInfo[objid];

            // A ZConnector is not edited itself. The edit is redirected to a wiring component
            // found by tracing from it, and that component becomes compEditSelected and supplies
            // the id used from here on.
            if (compEditSelected.NetComponent.ComponentType.ToString() == NetBlockNameEnumerator.ZConnector.ToString())
            {
                FunctionalBunch funBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
                var tracer = (SldComponentTracer)compEditSelected;
                List<SLDComponent> lstSldComponents = null;
                // The trace direction depends on the connector's bunch: downstream inside an
                // InterConnectionProtectionWiringBunch, upstream in every other bunch.
                if (funBunch is InterConnectionProtectionWiringBunch)
                {
                    lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(WiringComponent), true));
                }
                else
                {
                    lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(WiringComponent), true));
                }

                // The trace result can hold non-wiring components, so it is filtered to
                // WiringComponent instances and the first one in trace order is taken.
                var lstWiringComp = lstSldComponents.Where(p => p.NetComponent is WiringComponent).ToList();
                if (lstWiringComp[0].NetComponent is WiringComponent)
                {
                    objid = lstWiringComp[0].ComponentId.Value;
                    compEditSelected = connectionsInfo[objid];
                }
            }

            // When no topology rebuild is pending, the component's properties are refreshed from
            // the drawing database so the editor shows current attribute values.
            if (!this.EditRibbon.Ribbon.IsTopologyBuildRequired)
            {
                compEditSelected.UpdateProperties(HostApplicationServices.WorkingDatabase);
            }

            var configFactory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);

            // The property list starts as the per-type default held by ComponentPropertyManager.
            var compConfig = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType());
            var properties = compConfig.PropertyList;

            // Components implementing IDependencyPropertyConfigurable can derive default
            // parameters from the type's config. A non-empty result replaces the property list
            // with the one UpdateAndGetCompConfig returns for that type, while a null or empty
            // dictionary keeps the default list.
            if (compEditSelected is IDependencyPropertyConfigurable)
            {
                var customized = (compEditSelected as IDependencyPropertyConfigurable).GetDependentDefaultParams(compConfig);

                if (customized != null && customized.Keys.Count > 0)
                {
                    // update property list if present
                    properties = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(
                                   compEditSelected.NetComponent.GetType(), customized).PropertyList;
                }
            }

            // The configuration combines the net component, its property list, its bunch and the
            // SLD component itself; each view-refresh method below assembles the same four inputs
            // again.
            var editselectCompConfig = configFactory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);

            return editselectCompConfig;
        }

        /// <summary>
        /// Shows the given view model in the palette set stored under "ComponentProperties" in
        /// ProjectHelper.Instance.DwgProjectInfo. A hidden set counts as closed: its entry is
        /// removed and a new one is built, so only a visible set is reused.
        /// </summary>
        private void ProccessComponentEditorViewModel(EditorBaseViewModel compEBVM)
        {
            ProjectInfo palsetInfo = null;
            bool isTabExists = ProjectHelper.Instance.DwgProjectInfo.ContainsKey("ComponentProperties");
            if (isTabExists)
            {
                // Takes the current EditAlternativePalUserControl
                palsetInfo = ProjectHelper.Instance.DwgProjectInfo["ComponentProperties"];
                if (!palsetInfo.EditComponentPaletteSet.Visible)
                {
                    // if the palette set is closed then remove the object. another will be created later.
                    ProjectHelper.Instance.DwgProjectInfo.Remove("ComponentProperties");
                    isTabExists = false;
                }
            }

            if (!isTabExists)
            {
              
                // Setup the edit alternative palette set.
                palsetInfo = new ProjectInfo();
                // The same constant Guid is passed every time a set is created, so each recreated
                // set has the same identity.
                Guid id = new Guid("66F0FED3-18AF-4dee-99CC-08A7782971FB");
                palsetInfo.EditComponentPaletteSet = new PaletteSet(CompositeApplicationResource.resComponentPropertyEditor, id);
                // The initial size is 400 wide by 600 high, and docking is limited to the left and
                // right edges.
                palsetInfo.EditComponentPaletteSet.Size = new System.Drawing.Size(400, 600);
                palsetInfo.EditComponentPaletteSet.DockEnabled = DockSides.Left | DockSides.Right;

                ebvm = compEBVM;
                // The WPF editor control gets the view model as DataContext and is wrapped in an
                // ElementHost, because PaletteSet.Add takes a Windows Forms control.
                ComponentEditorViewControl comEditControl = new ComponentEditorViewControl();
                comEditControl.DataContext = ebvm;
                ElementHost host = new ElementHost();
                host.AutoSize = true;
                host.Dock = DockStyle.Right;
                host.Child = comEditControl;
                palsetInfo.EditComponentPaletteSet.Add("ComponentProperties", host);
                // Registering the set under the key lets the next call find it and reuse it while
                // it stays visible.
                ProjectHelper.Instance.DwgProjectInfo.Add("ComponentProperties", palsetInfo);
            }
            else
            {
                palsetInfo = ProjectHelper.Instance.DwgProjectInfo["ComponentProperties"];
                // The palette at index 0 is removed before the new host is added, so the set keeps
                // one ComponentProperties palette instead of gaining one per edit.
                palsetInfo.EditComponentPaletteSet.Remove(0);
                ComponentEditorViewControl comEditControl = new ComponentEditorViewControl();
                comEditControl.DataContext = compEBVM;
                ElementHost host = new ElementHost();
                host.AutoSize = true;
                host.Dock = DockStyle.Right;
                host.Child = comEditControl;
                palsetInfo.EditComponentPaletteSet.Add("ComponentProperties", host);
            }

            // KeepFocus and Visible are set on both paths; for a newly created set this is the
            // call that first shows it.
            palsetInfo.EditComponentPaletteSet.KeepFocus = true;
            palsetInfo.EditComponentPaletteSet.Visible = true;
            // Set the name we want to use(it does not stay with the same 
            // name when you dock the pallete. 
            palsetInfo.EditComponentPaletteSet.Name = CompositeApplicationResource.resComponentPropertyEditor;
        }

        /// <summary>
        /// sets up event subscription for events raised by model.
        /// </summary>
        /// <param name="model"></param>
        private void SubscribeModelEvents(EditorBaseViewModel model)
        {
            // Each handler is removed before it is added, so calling this twice on the same view
            // model still leaves one subscription per event and a value change is handled once.
            model.PropertyChanged -= ComponentModel_PropertyChanged;
            model.PropertyChanged += ComponentModel_PropertyChanged;
            model.PropertyValidation -= Model_PropertyValidation;
            model.PropertyValidation += Model_PropertyValidation;
            model.ValidationMsg -= Model_ValidationMsg;
            model.ValidationMsg += Model_ValidationMsg;
            model.ModelInteractionEvent -= OnModelInteractionEvent;
            model.ModelInteractionEvent += OnModelInteractionEvent;
        }

        /// <summary>
        /// Answers a view-model request while holding the document lock, because the palette is
        /// modeless and some commands rebuild the palette or read the drawing. The extra args are
        /// not forwarded. Any exception is reported through HandleErrorMessage and the caller gets
        /// null; otherwise getters return their text and view switches return an empty string.
        /// </summary>
        private string OnModelInteractionEvent(ModelInteractionCommand command, params string[] args)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    return this.ProcessOnModelInteractionEvent(command);
                }
                catch (Exception ex)
                {
                    EditRibbon.Ribbon.HandleErrorMessage(ex.Message, MsgType.Error, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Validation messages raised by the view model are only shown as errors; nothing in the
        /// drawing changes.
        /// </summary>
        private void Model_ValidationMsg(object sender, ValidationEventArgs args)
        {
            EditRibbon.Ribbon.ShowErrorMessage(args.Message, MsgType.Error);
        }

        /// <summary>
        /// Asks the selected component to validate a proposed value against its old value and the
        /// given minimum and maximum. A TransformerException is shown as information and swallowed,
        /// so the edit goes on. Any other exception is shown as an error and rethrown to the view
        /// model.
        /// </summary>
        private void Model_PropertyValidation(object sender, PropertyValidationEventArgs args)
        {
            try
            {
                this.compEditSelected.ValidateProperty(HostApplicationServices.WorkingDatabase, args.PropertyName, args.NewValue, args.OldValue, args.MinValue, args.MaxValue);
            }
            catch (TransformerException te)
            {
                this.EditRibbon.Ribbon.ShowInformationMessage(te.Message, MsgType.Information);
            }
            catch (Exception ex)
            {
                this.EditRibbon.Ribbon.ShowErrorMessage(ex.Message, MsgType.Error);
                throw;
            }
        }

        /// <summary>
        /// Handles a ComponentChoice edit. The type change may replace compEditSelected, after
        /// which the palette is rebuilt for whichever component is current. The bunch given to the
        /// factory is null when the visibility state did not change. Returns true, though
        /// ProcessAttributeChange sets status to false afterwards.
        /// </summary>
        private bool ProcessComponentTypeAttributeChange(Database db, string propName, string propValue)
        {
            FunctionalBunch bunch;
            bunch = this.ComponentTypeAttributeChange(db, propName, propValue);

            var factory = new ConfigFactory();
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var cfg = factory.Create(compEditSelected.NetComponent, properties, bunch, compEditSelected);

            var editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(cfg, ModelInteractionCommand.None);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);

            return true;
        }

        /// <summary>
        /// Writes the new choice into the block, then compares the Visibility1 dynamic property
        /// before and after. If it is unchanged (case-insensitive, invariant culture), nothing else
        /// happens and null is returned. Otherwise the topology replaces the component with one
        /// built for the new block name and visibility, and the replacement becomes
        /// compEditSelected.
        /// </summary>
        internal FunctionalBunch ComponentTypeAttributeChange(Database db, string propName, string propValue)
        {
            var currSwitchType = string.Empty;

            // Visibility is read before UpdateAttribute because that update can change it; without
            // this earlier read there would be no value to compare.
            currSwitchType = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetDynamicProperty(db, compEditSelected.ComponentId.Value, "Visibility1").ToString();

            this.compEditSelected.UpdateAttribute(db, propName, propValue, true);
            var switchBlockName = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetBlockName(db, compEditSelected.ComponentId.Value);
            var switchType = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetDynamicProperty(db, compEditSelected.ComponentId.Value, "Visibility1").ToString();

            if (switchType.Equals(currSwitchType, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            // Replace returns the new SLDComponent, so compEditSelected is overwritten at once and
            // the bunch is looked up for the replacement, not the old component.
            var newSldComponent = EditRibbon.Ribbon.Topology.Replace(db, compEditSelected, switchBlockName, switchType, propName);
            compEditSelected = newSldComponent;
            var bunch = EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);

            // Attribute visibility of the replacement is refreshed for the ribbon's
            // CurrentDisplay.
            EditRibbon.Ribbon.Topology.RefreshAttributeVisibility(newSldComponent, db, EditRibbon.Ribbon.CurrentDisplay);
            // For a fuse combination unit or circuit breaker, breaker values are recomputed across
            // the topology on the working database, and the replacement's attribute block is set
            // to the Data visibility state.
            if (compEditSelected is SLDFuseCombinationUnit || compEditSelected is SLDCircuitBreaker)
            {
                SLDCircuitBreakerIbPropagator swPropagator = new SLDCircuitBreakerIbPropagator(EditRibbon.Ribbon.Topology);
                swPropagator.UpdateCircuitBreakerCbValues(HostApplicationServices.WorkingDatabase);
                // Set Visibilty to "Data"
                JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.UpdateDynamicProperty(db, compEditSelected.AttributeId.Value, "Visibility1", "Data");
            }

            // A cable or BTS replacement loses any solution lock. The lock block name is cleared
            // on the component block, IsSolutionLocked is written as False on the attribute block,
            // and the same string is set on the net component so the in-memory model matches the
            // drawing.
            if (compEditSelected is SLDCable || compEditSelected is SLDBts)
            {
                JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.UpdateAttribute(db, compEditSelected.ComponentId.Value, "SolutionLockedBlk", string.Empty);
                JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.UpdateAttribute(db, compEditSelected.AttributeId.Value, "IsSolutionLocked", "False");
                if (compEditSelected is SLDCable)
                {
                    var cNetComponent = compEditSelected.NetComponent as NetCable;
                    cNetComponent.IsSolutionLocked = "False";
                }
                else
                {
                    var cNetComponent = compEditSelected.NetComponent as NetBts;
                    cNetComponent.IsSolutionLocked = "False";
                }
            }

            return bunch;
        }

        /// <summary>
        /// Re-resolves compEditSelected from the current topology by its ObjectId after the
        /// topology has been rebuilt. If the id is no longer a connection the field becomes null,
        /// and later property edits then throw the erased-component message. A null field or a
        /// component without an id is left unchanged.
        /// </summary>
        internal void RereshCurrentComponent()
        {
            if (this.compEditSelected != null && this.compEditSelected.ComponentId.HasValue)
            {
                if (EditRibbon.Ribbon.Topology.Connections.ContainsKey(this.compEditSelected.ComponentId.Value))
                {
                    var sldComp = EditRibbon.Ribbon.Topology.Connections[this.compEditSelected.ComponentId.Value];
                    this.compEditSelected = sldComp;
                }
                else
                {
                    this.compEditSelected = null;
                }
            }
        }

        /// <summary>
        /// Handles Vr, Urt2, Ks, Sr and Ku edits. The attribute is written first, then current is
        /// propagated from the component through the traced network, then capacitor compensation
        /// and circuit breaker values are updated. Returns true, so ProcessAttributeChange writes
        /// the attribute again with the same value.
        /// </summary>
        private bool ProcessVoltageAttributeChange(Database db, string value, string attVal)
        {
            this.compEditSelected.UpdateAttribute(db, attVal, value, true);

            // The traced result and the topology are both reached through the SLD builder's
            // ribbon. Busbar levels come from the calculation panel, keyed by busbar ObjectId.
            var distNetworkTracedResult = EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology.SldTracedResult;
            Dictionary<ObjectId, int> busbarLevel = EditRibbon.Ribbon.CalculatePanel.Calculate.GetBusbarLevelObjectId(distNetworkTracedResult);
            // compEditSelected has to be an SLDCurrentPropagator. For other components the cast
            // throws InvalidCastException, which ProcessAttributeChange shows as an error.
            var lvNetFeederPropagator = (SLDCurrentPropagator)compEditSelected;
            // Each property goes into a fixed argument slot of Propogate. For example Ks set to
            // 0.8 becomes Propogate("", "", true, "0.8", "", ...). Sr uses the second slot and Ku
            // the fifth, all with the flag true.
            if (attVal == "Sr")
            {
                lvNetFeederPropagator.Propogate(string.Empty, value, true, string.Empty, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            }
            else if (attVal == "Ks")
            {
                lvNetFeederPropagator.Propogate(string.Empty, string.Empty, true, value, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            }
            else if (attVal == "Ku")
            {
                lvNetFeederPropagator.Propogate(string.Empty, string.Empty, true, string.Empty, value, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            }
            else if (attVal == "Vr")
            {
                // resetting the Vr of LvFeeder to source voltage only if sources is present ..
                if (this.compEditSelected is SLDSource)
                {
                   // For an SLDSource no value slot is filled and the flag is false.
                   lvNetFeederPropagator.Propogate(string.Empty, string.Empty, false, string.Empty, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
                }
                else
                {
                    // Other components send the new Vr in the first slot, with the flag false.
                    lvNetFeederPropagator.Propogate(value, string.Empty, false, string.Empty, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);  
                }
            }
            else
            {
                // The only property left for this branch is Urt2, which takes the same path as a
                // non-source Vr: the value in the first slot and the flag false.
                lvNetFeederPropagator.Propogate(value, string.Empty, false, string.Empty, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            }

            string cosphi = string.Empty;
            string propName = string.Empty;
            string qUpstream = string.Empty;
            var value1 = string.Empty;
            SLDComponent upstreamComp = null;
            // IsCapacitorNetwork reports through its result whether capacitor propagation applies,
            // and fills cosphi, the property name, both ref values and the capacitor component.
            // qUpstream starts empty in the first ref slot and value1 in the second. Afterwards
            // they go to PropogateCapacitor in the order value1, cosphi, propName, qUpstream.
            var status = EditRibbon.SLDBuilder.EditRibbon.IsCapacitorNetwork(compEditSelected, distNetworkTracedResult, out cosphi, out propName, ref qUpstream, ref value1, out upstreamComp);

            if (status)
            {
                // upstreamComp is cast to SLDCapacitorPropagator only when the status is true.
                var cap = (SLDCapacitorPropagator)upstreamComp;
                cap.PropogateCapacitor(db, value1, cosphi, propName, qUpstream);
            }

            // Breaker values are recomputed last, after both current and capacitor propagation
            // have changed the network.
            var swPropagator = new SLDCircuitBreakerIbPropagator(EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            swPropagator.UpdateCircuitBreakerCbValues(db);

            return true;
        }

        /// <summary>
        /// Handles TargetCosPhi and UpstreamReactivePowerToCompensate. Writes the attribute, then
        /// IsCapacitorNetwork and PropogateCapacitor recompute compensation. Any other property
        /// name only gets the attribute written. Returns true.
        /// </summary>
        private bool ProcessCapacitorAttributeChange(Database db, string value, string attVal)
        {
            this.compEditSelected.UpdateAttribute(db, attVal, value, true);

            var distNetworkTracedResult = EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology.SldTracedResult;
            // The new cos phi enters the first ref slot of IsCapacitorNetwork as value1, with
            // qUpstream empty in the second. Afterwards the second slot becomes
            // PropogateCapacitor's second argument and the first slot its last, the same mapping
            // the voltage path uses.
            if (attVal == "TargetCosPhi")
            {
                var cosphi = string.Empty;
                var propName = string.Empty;
                var value1 = value;
                var qUpstream = string.Empty;
                SLDComponent upstreamComp = null;
                var status = EditRibbon.SLDBuilder.EditRibbon.IsCapacitorNetwork(compEditSelected, distNetworkTracedResult, out cosphi, out propName, ref value1, ref qUpstream, out upstreamComp);
                if (status)
                {
                    var cap = (SLDCapacitorPropagator)upstreamComp;
                    cap.PropogateCapacitor(db, qUpstream, cosphi, propName, value1);
                }
            }
            else if (attVal == "UpstreamReactivePowerToCompensate")
            {
                // For reactive power the new value enters the second ref slot as qUpstream, and
                // value1 starts empty in the first slot.
                var cosphi = string.Empty;
                var propName = string.Empty;
                var value1 = string.Empty;
                var qUpstream = value;
                SLDComponent upstreamComp = null;
                var status = EditRibbon.SLDBuilder.EditRibbon.IsCapacitorNetwork(compEditSelected, distNetworkTracedResult, out cosphi, out propName, ref value1, ref qUpstream, out upstreamComp);
                if (status)
                {
                    var cap = (SLDCapacitorPropagator)upstreamComp;
                    cap.PropogateCapacitor(db, qUpstream, cosphi, propName, value1);
                }
            }

            return true;
        }
        /// <summary>
        /// Applies a polarity edit; the component has to be an SLDPolarityPropogator. A load also
        /// gets a recomputed phase connection from its upstream distribution bunch, which runs the
        /// whole connection-change path, palette rebuild included. Then non-distribution components
        /// propagate, and a distribution component copies the polarity onto its own bunch and its
        /// direct neighbour bunches.
        /// </summary>
        private bool ProcessPolarityAttributeChange(string value)
        {
            var polaritypropogator = (SLDPolarityPropogator)this.compEditSelected;
            if (this.compEditSelected.NetComponent is NetLoad)
            {
                var netLoad = this.compEditSelected.NetComponent as NetLoad;
                netLoad.Polarity = value;
                var tracer = (SldComponentTracer)compEditSelected;
                // The upstream trace stops at distribution components. The first
                // DistributionComponent in the filtered result supplies the bunch used for the
                // phase connection.
                var lstSLDComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                var lstDistributioncomp = lstSLDComponents.Where(x => x.NetComponent is DistributionComponent).ToList();
                FunctionalBunch bunch = this.EditRibbon.Ribbon.Topology.FindBunch(lstDistributioncomp[0].NetComponent);
                // A value containing 3Ph gets an empty connection. Any other value asks the
                // propagator to choose the phase connection for the distribution bunch.
                var phaseConnection = value.Contains("3Ph") ? string.Empty : polaritypropogator.UpdatePhaseConnection(bunch);
                netLoad.Connection = phaseConnection;

                // Connection is written to the drawing, and ProcessConnectionAttributeChange
                // re-propagates current and refreshes the editor, before the polarity itself is
                // propagated below.
                this.compEditSelected.UpdateAttribute(HostApplicationServices.WorkingDatabase, "Connection", phaseConnection, true);
                this.ProcessConnectionAttributeChange(phaseConnection);
            }

            // Propogate(true) runs for every component that is not a distribution component, loads
            // included.
            if (!(this.compEditSelected.NetComponent is DistributionComponent))
            {
                polaritypropogator.Propogate(true);
            }
            else
            {
                FunctionalBunch distributionBunch = this.EditRibbon.Ribbon.Topology.FindBunch(this.compEditSelected.NetComponent);

                // Only the immediate Upstream and Downstream bunches are updated, and bunches
                // further away keep their polarity. A distribution component without a bunch
                // changes nothing here.
                if (distributionBunch != null)
                {
                    distributionBunch.Polarity = value;
                    foreach (FunctionalBunch bunch in distributionBunch.Upstream)
                    {
                        bunch.Polarity = value;
                    }

                    foreach (FunctionalBunch bunch in distributionBunch.Downstream)
                    {
                        bunch.Polarity = value;
                    }
                }
            }

            var status = true;
            return status;
        }

        /// <summary>
        /// Applies a connection edit. Sets the connection on a load, recomputes current from the
        /// component with the flag true and no other values, and updates circuit breaker values.
        /// Then the editor is rebuilt from a fresh GetNetCompConfig so the recomputed values
        /// appear.
        /// </summary>
        private bool ProcessConnectionAttributeChange(string value)
        {
            if (this.compEditSelected.NetComponent is NetLoad)
            {
                var netLoad = this.compEditSelected.NetComponent as NetLoad;
                netLoad.Connection = value;
            }

            //////// need to propogate the current of load changes.. for ph to ph connection only for now..
            var distNetworkTracedResult = EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology.SldTracedResult;
            Dictionary<ObjectId, int> busbarLevel = EditRibbon.Ribbon.CalculatePanel.Calculate.GetBusbarLevelObjectId(distNetworkTracedResult);
            var lvNetFeederPropagator = (SLDCurrentPropagator)compEditSelected;
            lvNetFeederPropagator.Propogate(string.Empty, string.Empty, true, string.Empty, string.Empty, busbarLevel, distNetworkTracedResult, EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);

            var swPropagator = new SLDCircuitBreakerIbPropagator(EditRibbon.SLDBuilder.EditRibbon.Ribbon.Topology);
            swPropagator.UpdateCircuitBreakerCbValues(HostApplicationServices.WorkingDatabase);

            //// update the attributes
            var netComponentConfig = this.GetNetCompConfig(compEditSelected.ComponentId.Value);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.None);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);

            return true;
        }

        /// <summary>
        /// Source-side earthing change: writes Sea and updates block visibility for the new system.
        /// When TNC is the old or the new system, for example TNC to TT, it also refreshes
        /// properties and rebuilds the palette, while TT to IT does not. Returns true, so the
        /// caller writes Sea once more.
        /// </summary>
        private bool ProcessSourceSeaAttributeChange(Database db, string value, SystemEarthingArrangementEnumeration newEarthingSystem, SystemEarthingArrangementEnumeration oldEarthingSystem)
        {
            var propogator = (SLDEarthingPropogator)compEditSelected;
            compEditSelected.UpdateAttribute(db, "Sea", value, true);
            propogator.UpdateVisibilityBasedOnEarthingSystem(db, newEarthingSystem);
            if (newEarthingSystem == SystemEarthingArrangementEnumeration.TNC || oldEarthingSystem == SystemEarthingArrangementEnumeration.TNC)
            {
                this.compEditSelected.UpdateProperties(db);
                FunctionalBunch bunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
                var configFactory = new ConfigFactory();
                var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
                var cfg = configFactory.Create(compEditSelected.NetComponent, properties, bunch, compEditSelected);

                var editorViewModelFactory = new EditorViewModelFactory();
                EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(cfg, ModelInteractionCommand.None);

                this.SubscribeModelEvents(editorViewModel);
                this.ProccessComponentEditorViewModel(editorViewModel);
            }

            return true;
        }

        /// <summary>
        /// Protection-side earthing change, validated first. A defect for this component is shown
        /// and false is returned, so the caller leaves the Sea attribute unchanged. On success only
        /// the visibility is updated here, and ProcessAttributeChange writes the attribute.
        /// </summary>
        private bool ProcessProtectionSeaAttributeChange(Database db, string value, SystemEarthingArrangementEnumeration newEarthingSystem)
        {
            string defectMsg = string.Empty;
            var isValidEarthingSystem = this.IsValidEarthingSystem(db, value, out defectMsg);
            if (!isValidEarthingSystem)
            {
                var msgShow = defectMsg;
                EditRibbon.Ribbon.ShowErrorMessage(msgShow, MsgType.Error);
                return false;
            }

            var propogator = (SLDEarthingPropogator)compEditSelected;
            propogator.UpdateVisibilityBasedOnEarthingSystem(db, newEarthingSystem);
            return true;
        }

        /// <summary>
        /// Turns the edited text into a SystemEarthingArrangementEnumeration value: the Sea value
        /// is migrated with the Generic region setting, then parsed by member name. The old system
        /// is read from the net component before anything is written. Components implementing
        /// ISLDEarthingFromSourcePropogator take the source path, all others the protection path.
        /// </summary>
        private bool ProcessSeaAttributeChange(Database db, string value)
        {
            var oldEarthingSystem = this.compEditSelected.NetComponent.SystemEarthingArrangement;
            var changePropImp = new PropertyDecorationImplementor(this.compEditSelected.NetComponent.GetType());
            var migratedValue = changePropImp.Migrate("Sea", value, RegionalTypeEnumeration.Generic);

            // Enum.Parse is case-sensitive here and throws ArgumentException for migrated text
            // that names no member; ProcessAttributeChange catches it and shows the message.
            var newEarthingSystem = (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), migratedValue);

            return compEditSelected is ISLDEarthingFromSourcePropogator ?
                ProcessSourceSeaAttributeChange(db, value, newEarthingSystem, oldEarthingSystem) : ProcessProtectionSeaAttributeChange(db, value, newEarthingSystem);
        }

        /// <summary>
        /// Runs the network validator for the proposed earthing system with hyphens removed, so
        /// TN-S is checked as TNS. Only a defect whose handle matches this component blocks the
        /// change, and its message is returned. Defects on other objects are ignored and the result
        /// is true.
        /// </summary>
        private bool IsValidEarthingSystem(Database db, string value, out string defectMsg)
        {
            var netValidator = new NetworkValidator(db);
            var defectsList = netValidator.ValidateEarthingSystem(EditRibbon.Ribbon.Topology,
                this.compEditSelected.NetComponent, value.Replace("-", string.Empty));
            defectMsg = string.Empty;

            if (defectsList.Count > 0)
            {
                foreach (var d in defectsList)
                {
                    // The net component's handle is stored as hexadecimal text and converted to an
                    // AutoCAD Handle for comparison; for example "1A3" becomes 419.
                    Int64 intHandle = Convert.ToInt64(this.compEditSelected.NetComponent.Handle, 16);
                    Handle handle = new Handle(intHandle);
                    if (d.Handle == handle)
                    {
                        defectMsg = d.Message;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Central handler for every edited property. Works under the document lock on the working
        /// database, reads the new value from the sender by reflection and dispatches by property
        /// name. status decides whether the attribute is written generically afterwards: handlers
        /// that write it themselves or rebuild the palette force it to false. An exception other
        /// than PolarityException ends the edit before UpdateProperty.
        /// </summary>
        private void ProcessAttributeChange(object sender, PropertyChangedEventArgs e)
        {
            if (this.compEditSelected != null)
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = HostApplicationServices.WorkingDatabase;
                    // Reflection and ToString run before the try block, so a failure here skips
                    // the EWASERASED handling and goes straight to ComponentModel_PropertyChanged.
                    var prop = sender.GetType().GetProperty(e.PropertyName);
                    var propValue = prop.GetValue(sender).ToString();
                    try
                    {
                        bool status = true;
                        switch (e.PropertyName)
                        {
                            // Polarity, Connection and HasRcd write the attribute before their
                            // processing step, then set status to false because the value is
                            // already in the drawing.
                            case "Polarity":
                                this.compEditSelected.UpdateAttribute(db, e.PropertyName, propValue, true);
                                status = this.ProcessPolarityAttributeChange(propValue);
                                status = false;
                                break;
                            case "Connection":
                                this.compEditSelected.UpdateAttribute(db, e.PropertyName, propValue, true);
                                status = this.ProcessConnectionAttributeChange(propValue);
                                status = false;
                                break;
                            // ComponentChoice writes through ComponentTypeAttributeChange and may
                            // replace compEditSelected, so the generic write is skipped.
                            case "ComponentChoice":
                                status = this.ProcessComponentTypeAttributeChange(db, e.PropertyName, propValue);
                                status = false;
                                break;
                            // Sea keeps the status its handler returns; after a failed earthing
                            // validation that is false, and the attribute stays unchanged.
                            case "Sea":
                                status = this.ProcessSeaAttributeChange(db, propValue);
                                break;
                            case "Vr":
                                // Vr runs voltage propagation only for a generator, power
                                // transformer, LV network feeder or source. For other components
                                // status stays true and only the attribute is written.
                                if ((compEditSelected is SLDSynchronousGenerator || compEditSelected is SLDPowerTransformer || compEditSelected is SLDLvNetworkFeeder) || compEditSelected is SLDSource)
                                {
                                    status = this.ProcessVoltageAttributeChange(db, propValue, e.PropertyName);
                                }
                                break;
                            case "Urt2":
                                status = this.ProcessVoltageAttributeChange(db, propValue, e.PropertyName);
                                break;
                            case "Ks":
                                status = this.ProcessVoltageAttributeChange(db, propValue, e.PropertyName);
                                break;
                            case "Sr":
                                // Sr is propagated for every component except power transformers
                                // and LV network feeders, which only get the attribute write.
                                if (!(compEditSelected is SLDPowerTransformer || compEditSelected is SLDLvNetworkFeeder))
                                {
                                    status = this.ProcessVoltageAttributeChange(db, propValue, e.PropertyName);
                                }
                                break;
                            case "Ku":
                                status = this.ProcessVoltageAttributeChange(db, propValue, e.PropertyName);
                                break;
                            case "UpstreamReactivePowerToCompensate":
                                status = this.ProcessCapacitorAttributeChange(db, propValue, e.PropertyName);
                                break;
                            case "TargetCosPhi":
                                status = this.ProcessCapacitorAttributeChange(db, propValue, e.PropertyName);
                                break;
                            case "HasRcd":
                                this.compEditSelected.UpdateAttribute(db, e.PropertyName, propValue, true);
                                status = this.ProcessHasRcdAttributeChange(propValue);
                                status = false;
                                break;
                        }

                        // status is also still true for any property without a case above, so such
                        // a property is just written to the block.
                        if (status)
                        {
                            compEditSelected.UpdateAttribute(db, e.PropertyName, propValue, true);
                        }
                    }
                    catch (PolarityException pe)
                    {
                        this.EditRibbon.Ribbon.ShowErrorMessage(pe.Message, MsgType.Error);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // The message is upper-cased before the comparison, so EWASERASED matches
                        // in any letter case. A visible palette is then hidden with a fixed
                        // message, and any other error is shown as it is. Either way the method
                        // returns before UpdateProperty.
                        if (ex.Message.ToUpper() == "EWASERASED")
                        {
                            ProjectInfo palsetInfo = ProjectHelper.Instance.DwgProjectInfo["ComponentProperties"];
                            if (palsetInfo.EditComponentPaletteSet.Visible)
                            {
                                this.EditRibbon.Ribbon.ShowErrorMessage("The Component does not exist in the network anymore.", MsgType.Error);
                                palsetInfo.EditComponentPaletteSet.Visible = false;
                            }
                        }
                        else
                        {
                            this.EditRibbon.Ribbon.ShowErrorMessage(ex.Message, MsgType.Error);
                        }
                        
                        return;
                    }

                    // After a successful edit the component reloads the edited property.
                    // Components in a SourceBunch also pass the change on to parallel connected
                    // transformers.
                    compEditSelected.UpdateProperty(db, e.PropertyName);
                    var bunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
                    if (bunch is SourceBunch)
                    {
                        EditRibbon.SLDBuilder.ParallelTransformer.UpdateParallelConnectedTransformer(db, this.compEditSelected, e.PropertyName, propValue);
                    }

                    // Redraws the AutoCAD screen so block changes made from the modeless palette
                    // become visible.
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
                }
            }
            else
            {
                // Thrown when no component is selected, for example after RereshCurrentComponent
                // cleared it. ComponentModel_PropertyChanged turns it into the
                // attribute-edit-failed message.
                throw new GenericException(CompositeApplicationResource.resPreviousComponentIsErasedReRunTheComponentEditor);
            }
        }

        /// <summary>
        /// Stores HasRcd on a circuit breaker or switch net component, then builds and initializes
        /// a new editor from a fresh config so the property list reflects the value. Other
        /// component types only get the rebuild. Returns true, which the caller then sets to false.
        /// </summary>
        private bool ProcessHasRcdAttributeChange(string value)
        {
            //// refresh the property dialog based on HasRcd value change
            if (this.compEditSelected.NetComponent is NetCircuitBreaker)
            {
                var cb = this.compEditSelected.NetComponent as NetCircuitBreaker;
                cb.HasRcd = value;
            }
            else if (this.compEditSelected.NetComponent is NetSwitch)
            {
                var sw = this.compEditSelected.NetComponent as NetSwitch;
                sw.HasRcd = value;
            }

            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
            var cfg = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(cfg, ModelInteractionCommand.None);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
            return true;
        }

        /// <summary>
        /// Bridge from the view model's PropertyChanged event. A PolarityException propagates back
        /// to the view model; every other failure goes through HandleErrorMessage with the generic
        /// attribute-edit-failed text and is swallowed.
        /// </summary>
        private void ComponentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                this.ProcessAttributeChange(sender, e);
            }
            catch (PolarityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this.EditRibbon.Ribbon.HandleErrorMessage(CompositeApplicationResource.resAttributeEditFailed, MsgType.Error, ex);
                
            }
        }

        /// <summary>
        /// Dispatches a model interaction. Get commands return a traced value as text, SwitchTo
        /// commands rebuild the palette in the requested view and return an empty string, and
        /// commands without a case, None included, also return an empty string.
        /// </summary>
        private string ProcessOnModelInteractionEvent(ModelInteractionCommand command)
        {
            var value = string.Empty;

            switch (command)
            {
                case ModelInteractionCommand.GetBusbarKva:
                    value = this.ModelInteractionGetBusbarKva();
                    break;
                case ModelInteractionCommand.GetSourceVr:
                    value = this.ModelInteractionGetSourceVr();
                    break;
                case ModelInteractionCommand.GetDistributionBtsLength:
                    value = this.ModelInteractionGetDistributionBtsLength();
                    break;
                case ModelInteractionCommand.GetDistanceFromOrigin:
                    value = this.ModelInteractionGetDistanceFromOrigin();
                    break;
                case ModelInteractionCommand.GetDistributionType:
                    value = this.ModelInteractionGetDistributionType();
                    break;
                case ModelInteractionCommand.SwitchToCBSolutionView:
                    this.ModelInteractionSwitchToCBSolutionView();
                    break;     
                case ModelInteractionCommand.SwitchToCBDataView:
                    this.ModelInteractionSwitchToCBDataView();
                    break;   
                case ModelInteractionCommand.SwitchToCBRcdDataView:
                    this.ModelInteractionSwitchToCBRcdDataView();
                    break;     
                case ModelInteractionCommand.SwitchToCBRcdSolutionView:
                    this.ModelInteractionSwitchToCBRcdSolutionView();
                    break;     
                case ModelInteractionCommand.SwitchToFuseSolutionView:
                    this.ModelInteractionSwitchToFuseSolutionView();
                    break;     
                case ModelInteractionCommand.SwitchToFuseDataView:
                    this.ModelInteractionSwitchToFuseDataView();
                    break;       
                case ModelInteractionCommand.SwitchToFuseRcdDataView:
                    this.ModelInteractionSwitchToFuseRcdDataView();
                    break;     
                case ModelInteractionCommand.SwitchToFuseRcdSolutionView:
                    this.ModelInteractionSwitchToFuseRcdSolutionView();
                    break;     
                case ModelInteractionCommand.SwitchToSwitchSolutionView:
                    this.ModelInteractionSwitchToSwitchSolutionView();
                    break;     
                case ModelInteractionCommand.SwitchToSwitchDataView:
                    this.ModelInteractionSwitchToSwitchDataView();
                    break;        
                case ModelInteractionCommand.SwitchToSwitchRcdDataView:
                    this.ModelInteractionSwitchToSwitchRcdDataView();
                    break;        
                case ModelInteractionCommand.SwitchToSwitchRcdSolutionView:
                    this.ModelInteractionSwitchToSwitchRcdSolutionView();
                    break;
                case ModelInteractionCommand.SwitchToCableSolutionView:
                    this.ModelInteractionSwitchToCableSolutionView();
                    break;

                case ModelInteractionCommand.SwitchToCableDataView:
                    this.ModelInteractionSwitchToCableDataView();
                    break;

                case ModelInteractionCommand.GetCablePolarity:
                    value = this.ModelInteractionGetPolarity();
                    break;

                case ModelInteractionCommand.SwitchToBtsSolutionView:
                    this.ModelInteractionSwitchToBtsSolutionView();
                    break;

                case ModelInteractionCommand.SwitchToBtsDataView:
                    this.ModelInteractionSwitchToBtsDataView();
                    break;

                case ModelInteractionCommand.SwitchToBtsDistributionSolutionView:
                    this.ModelInteractionSwitchToBtsDistributionSolutionView();
                    break;

                case ModelInteractionCommand.SwitchToBtsDistributionDataView:
                    this.ModelInteractionSwitchToBtsDistributionDataView();
                    break;

                case ModelInteractionCommand.SwitchToBtsRiserSolutionView:
                    this.ModelInteractionSwitchToBtsRiserSolutionView();
                    break;

                case ModelInteractionCommand.SwitchToBtsRiserDataView:
                    this.ModelInteractionSwitchToBtsRiserDataView();
                    break;
            }

            return value;
        }

        /// <summary>
        /// Solution-view switches share one pattern: rebuild the config for compEditSelected from
        /// its bunch and the default property list, create the view model with the switch command,
        /// subscribe, initialize and host it. A new view model replaces the old one, so the
        /// handlers are attached again every time.
        /// </summary>
        private void ModelInteractionSwitchToCBSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
           
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCBSolutionView);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Same rebuild as the circuit breaker solution view, with SwitchToCableSolutionView given
        /// to the factory.
        /// </summary>
        private void ModelInteractionSwitchToCableSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCableSolutionView);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Same rebuild, with SwitchToBtsSolutionView given to the factory.
        /// </summary>
        private void ModelInteractionSwitchToBtsSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsSolutionView);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Same rebuild, with SwitchToBtsDistributionSolutionView given to the factory.
        /// </summary>
        private void ModelInteractionSwitchToBtsDistributionSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsDistributionSolutionView);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Same rebuild, with SwitchToBtsRiserSolutionView given to the factory.
        /// </summary>
        private void ModelInteractionSwitchToBtsRiserSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsRiserSolutionView);

            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Data-view switches build the view model the same way as the solution views, but host it
        /// without calling InitializeAfterConstructor.
        /// </summary>
        private void ModelInteractionSwitchToCBDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCBDataView);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Cable data view, built like the circuit breaker data view and also not initialized.
        /// </summary>
        private void ModelInteractionSwitchToCableDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCableDataView);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// BTS data view, built like the other data views and not initialized.
        /// </summary>
        private void ModelInteractionSwitchToBtsDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsDataView);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// BTS distribution data view, built like the other data views and not initialized.
        /// </summary>
        private void ModelInteractionSwitchToBtsDistributionDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsDistributionDataView);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// BTS riser data view, built like the other data views and not initialized.
        /// </summary>
        private void ModelInteractionSwitchToBtsRiserDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToBtsRiserDataView);

            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }


        /// <summary>
        /// Traces downstream from the selected component to the first busbar and returns its KVA
        /// text without the unit. For example "500 kVA" is upper-cased to "500 KVA" and the " KVA"
        /// suffix is removed, giving "500". Returns empty when there is no topology or no busbar.
        /// </summary>
        internal string ModelInteractionGetBusbarKva()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {

                var tracer = (SldComponentTracer)this.compEditSelected;
                List<SLDComponent> lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetBusbar), true));
                var busbar = lstSldComponents.Find(x => x.NetComponent is NetBusbar);
                if (busbar != null)
                {
                    var busbarNC = busbar.NetComponent as NetBusbar;
                    string parameter = busbarNC.KVA.ToUpper().Replace(" KVA", "");
                    return parameter;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Traces upstream, stopping at distribution components, and returns the Length text of the
        /// first BTS distribution found, or empty if none is found.
        /// </summary>
        internal string ModelInteractionGetDistributionBtsLength()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {
                var tracer = (SldComponentTracer)this.compEditSelected;
                List<SLDComponent> lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                var BtsDistributionComp = lstSldComponents.Find(x => x.NetComponent is NetBtsDistribution);
                if (BtsDistributionComp != null)
                {
                    NetBtsDistribution netComponent = BtsDistributionComp.NetComponent as NetBtsDistribution;
                    string parameter = netComponent.Length;
                    return parameter;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Traces downstream to the first BTS distribution and returns the largest
        /// DistanceFromOrigin among its terminals that are circuit breakers or fuse combination
        /// units. For example terminals at 12.5 and 30 give "30". The maximum starts at 0, so no
        /// such terminal, or only negative values, gives "0".
        /// </summary>
        internal string ModelInteractionGetDistanceFromOrigin()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {
                var tracer = (SldComponentTracer)compEditSelected;
                List<SLDComponent> lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(ProtectionComponent), true));
                var btsDis = lstSldComponents.Find(x => x.NetComponent is NetBtsDistribution);
                if (btsDis != null)
                {
                    double distOrigin = 0;
                    foreach (KeyValuePair<int, SLDComponent> item in btsDis.Terminals)
                    {
                        if (item.Value is SLDCircuitBreaker)
                        {
                            NetCircuitBreaker networkCircuitBreaker = item.Value.NetComponent as NetCircuitBreaker;
                            string parameter = networkCircuitBreaker.DistanceFromOrigin;
                            if (Convert.ToDouble(parameter) > distOrigin)
                                distOrigin = Convert.ToDouble(parameter);
                        }
                        else if (item.Value is SLDFuseCombinationUnit)
                        {
                            NetFuseCombinationUnit networkFuseCombUnit = item.Value.NetComponent as NetFuseCombinationUnit;
                            string parameter = networkFuseCombUnit.DistanceFromOrigin;
                           if (Convert.ToDouble(parameter) > distOrigin)
                                distOrigin = Convert.ToDouble(parameter);
                        }
                    }
                    return distOrigin.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Traces downstream to the first load and returns its polarity text, or empty when there
        /// is no topology or no load.
        /// </summary>
        internal string ModelInteractionGetPolarity()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {
                var tracer = (SldComponentTracer)compEditSelected;
                List<SLDComponent> lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetLoad), true));
                var load = lstSldComponents.Find(x => x.NetComponent is NetLoad);
                if (load != null)
                {
                    NetLoad netComponent = load.NetComponent as NetLoad;
                    string polarity = netComponent.Polarity;
                    return polarity;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Traces upstream to source components and returns Vr from the first power transformer, LV
        /// network feeder or synchronous generator in trace order. Other entries are skipped, and
        /// empty is returned when none is found.
        /// </summary>
        private string ModelInteractionGetSourceVr()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {

                var tracer = (SldComponentTracer)this.compEditSelected;
                var lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(SourceComponent), true));

                foreach (var comp in lstSldComponents)
                {
                    if (comp is SLDPowerTransformer)
                    {
                        var networkTransformer = comp.NetComponent as NetPowerTransformer;
                        return networkTransformer.Vr;
                    }
                    else if (comp is SLDLvNetworkFeeder)
                    {
                        var networkLvnetworkFeeder = comp.NetComponent as NetLvNetworkFeeder;
                        return networkLvnetworkFeeder.Vr;
                    }
                    else if (comp is SLDSynchronousGenerator)
                    {
                        var networkGenerator = comp.NetComponent as NetSynchronousGenerator;
                        return networkGenerator.Vr;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens the editor for the first object in the collection whose block name equals
        /// topCompName. The topology flag is cleared first, so GetNetCompConfig reuses the existing
        /// Topology instead of rebuilding it. The loop stops once the palette is shown, and the
        /// view model is hosted without InitializeAfterConstructor.
        /// </summary>
        internal void ShowComponentEditorViewModel(ObjectIdCollection objidCollection, string topCompName)
        {
            foreach (ObjectId id in objidCollection)
            {
                string blockName = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, id);
                if (topCompName == blockName)
                {
                    this.EditRibbon.Ribbon.IsTopologyBuildRequired = false;
                    var config = this.GetNetCompConfig(id);
                    if (config != null)
                    {
                        EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
                        EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(config, ModelInteractionCommand.None);
                        this.SubscribeModelEvents(editorViewModel);
                        this.ProccessComponentEditorViewModel(editorViewModel);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns FeedersDistribution of the first upstream BTS distribution only when it is
        /// exactly "NotUniform". Any other value, or no BTS distribution, gives an empty string.
        /// </summary>
        internal string ModelInteractionGetDistributionType()
        {
            if (EditRibbon.Ribbon.Topology != null)
            {
                var tracer = (SldComponentTracer)this.compEditSelected;
                List<SLDComponent> lstSldComponents = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                var BtsDistributionComp = lstSldComponents.Find(x => x.NetComponent is NetBtsDistribution);
                if (BtsDistributionComp != null)
                {
                    string parameter = string.Empty;
                    parameter = (BtsDistributionComp.NetComponent as NetBtsDistribution).FeedersDistribution;
                    if (parameter == "NotUniform")
                    {
                        return parameter;
                    }
                }
            }

            return string.Empty;
        }
 

        /// <summary>
        /// Circuit breaker RCD solution view; unlike the plain data views, both RCD views call
        /// InitializeAfterConstructor.
        /// </summary>
        private void ModelInteractionSwitchToCBRcdSolutionView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCBRcdSolutionView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Circuit breaker RCD data view, initialized before hosting like the RCD solution view.
        /// </summary>
        private void ModelInteractionSwitchToCBRcdDataView()
        {
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToCBRcdDataView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Fuse solution view, built and initialized like the other solution views.
        /// </summary>
        private void ModelInteractionSwitchToFuseSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
           
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToFuseSolutionView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Fuse data view, hosted without InitializeAfterConstructor like the other plain data
        /// views.
        /// </summary>
        private void ModelInteractionSwitchToFuseDataView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
            
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToFuseDataView);
            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Fuse RCD data view, which does call InitializeAfterConstructor.
        /// </summary>
        private void ModelInteractionSwitchToFuseRcdDataView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
           
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToFuseRcdDataView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Fuse RCD solution view, initialized before hosting.
        /// </summary>
        private void ModelInteractionSwitchToFuseRcdSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;

            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToFuseRcdSolutionView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Switch solution view, built and initialized like the other solution views.
        /// </summary>
        private void ModelInteractionSwitchToSwitchSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
           
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToSwitchSolutionView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Switch data view, hosted without InitializeAfterConstructor.
        /// </summary>
        private void ModelInteractionSwitchToSwitchDataView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);

            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToSwitchDataView);
            this.SubscribeModelEvents(editorViewModel);
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Switch RCD data view, which does call InitializeAfterConstructor.
        /// </summary>
        private void ModelInteractionSwitchToSwitchRcdDataView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
           
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToSwitchRcdDataView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }

        /// <summary>
        /// Switch RCD solution view, initialized before hosting.
        /// </summary>
        private void ModelInteractionSwitchToSwitchRcdSolutionView()
        {
            //// refresh the parameter setting dialog..
            var factory = new ConfigFactory();
            FunctionalBunch compBunch = this.EditRibbon.Ribbon.Topology.FindBunch(compEditSelected.NetComponent);
            var properties = ComponentPropertyManager.Instance.GetCompConfig(compEditSelected.NetComponent.GetType()).PropertyList;
          
            var netComponentConfig = factory.Create(compEditSelected.NetComponent, properties, compBunch, compEditSelected);
            EditorViewModelFactory editorViewModelFactory = new EditorViewModelFactory();
            EditorBaseViewModel editorViewModel = (EditorBaseViewModel)editorViewModelFactory.Create(netComponentConfig, ModelInteractionCommand.SwitchToSwitchRcdSolutionView);
            this.SubscribeModelEvents(editorViewModel);
            editorViewModel.InitializeAfterConstructor();
            this.ProccessComponentEditorViewModel(editorViewModel);
        }
 

    }
}
