/*
 * Holds the edit ribbon panel, which creates the edit command handlers and the jiggers,
 * system-variable holders and build helper they can reach through it, and rebuilds the single-line
 * diagram model after edits. Propogate re-synchronises terminals and rebuilds the topology on the
 * ribbon. It then traces the network and renames components. Next it pushes polarity, current and
 * earthing changes through the edited components, and it finishes with capacitor and
 * circuit-breaker values. GetBusbarObjectIds widens moved or copied components to the distribution
 * components they reach, and the two IsCapacitorNetwork overloads find a capacitor in the traced
 * network and gather the values the capacitor step needs. ValidateBtsDistribution rebuilds the
 * same topology to decide whether a component dropped at a point may join a distribution BTS,
 * showing an error message if not.
 */
namespace JaldeMex.EAP.Plugin.Ribbon
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.Ribbon.Edit;
    using JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder;
    using JaldeMex.EAP.Plugin.Resources;
    using JaldeMex.EAP.Plugin.Views;
    using JaldeMex.EAP.SingleLineDiagram;
    using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

    #endregion
    /// <summary>
    /// The edit panel class
    /// </summary>
    internal class EditPanel
    {
        #region Class constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="ribbon"></param>
        public EditPanel(SERibbon ribbon)
        {
            // The ribbon is stored before any handler is built; each handler below receives this
            // panel as its owner and can reach the ribbon and the shared fields through it.
            this.Ribbon = ribbon;
            this.FunctionalBunchCopy = new Ribbon.Edit.FunctionalBunchCopy(this);
            this.FunctionalBunchMove = new Ribbon.Edit.FunctionalBunchMove(this);
            this.FunctionalBunchDelete = new Ribbon.Edit.FunctionalBunchDelete(this);
            this.CompEdit = new Ribbon.Edit.CompEdit(this);
            this.CompCopy = new Ribbon.Edit.CompCopy(this);
            this.CompMove = new Ribbon.Edit.CompMove(this);
            this.CompStretch = new Ribbon.Edit.CompStretch(this);
            // SLDBuilder must be set before Propogate or ValidateBtsDistribution runs, since both
            // reach the ribbon topology through SLDBuilder.EditRibbon.Ribbon.
            this.SLDBuilder = new SLDBuilder(this);
            this.SLDPalette = new SLDPalette(this);
            this.CompDelete = new CompDelete(this);
        }

        #endregion
        #region Properties

        internal FunctionalBunchCopy FunctionalBunchCopy { get; private set; }

        internal FunctionalBunchMove FunctionalBunchMove { get; private set; }

        internal CompEdit CompEdit { get; private set; }

        internal CompCopy CompCopy { get; private set; }

        internal CompMove CompMove { get; private set; }

        internal CompStretch CompStretch { get; private set; }

        internal SLDBuilder SLDBuilder { get; private set; }

        internal SLDPalette SLDPalette { get; private set; }

        internal CompDelete CompDelete { get; private set; }

        internal FunctionalBunchDelete FunctionalBunchDelete { get; private set; }

        #endregion
        #region Internal Fields
        /// <summary>
        /// Per-panel instances created once with the panel and exposed as internal fields, so every
        /// handler holding this panel shares the same jiggers, variable holders and helper.
        /// </summary>
        internal SLDBlockJigger Jigger = new SLDBlockJigger();
        internal SLDMutiBlockJigger MutiJigger = new SLDMutiBlockJigger();
        internal SystemVariableHolder OldVars = new SystemVariableHolder();
        internal SystemVariableHolder NewVars = new SystemVariableHolder();
        internal SLDBuildHelper Helper = new SLDBuildHelper();
        internal SERibbon Ribbon { get; private set; }
        internal string AssemblyDwgName = "SLDBlocks";

        #endregion
        #region FB SLD Component Functions

        /// <summary>
        /// Converts the components to their object ids and runs the id-based Propogate. Every
        /// component must have a ComponentId, since reading Value on an empty nullable throws
        /// InvalidOperationException. The bool result of the inner call is dropped.
        /// </summary>
        internal void Propogate(Database db, List<SLDComponent> sldCompList, bool isMoveCopyFb = false)
        {
            List<ObjectId> objectIdList = new List<ObjectId>();
            sldCompList.ForEach(x => objectIdList.Add(x.ComponentId.Value));
            this.Propogate(db, objectIdList, isMoveCopyFb);
        }

        /// <summary>
        /// Propogate the changes made on SLD to DB
        /// </summary>
        /// <param name="db"></param>
        internal bool Propogate(Database db, List<ObjectId> sldCompIdColl, bool isMoveCopyFb = false)
        {
            // Pumps pending Windows Forms messages before the long rebuild below, so queued input
            // and repaints are handled first.
            System.Windows.Forms.Application.DoEvents();
            // The model is rebuilt from the drawing on each call: terminal info from the database
            // feeds the topology builder, and the result replaces the topology held on the ribbon,
            // so later steps and other callers see the fresh connection map.
            var synchronizer = new TerminalSynchronizer(db);
            List<ComponentInfo> terminalInfoList = synchronizer.Synchronize();

            foreach (var info in terminalInfoList)
            {
                // Debug output only; it has no effect on the result.
                System.Diagnostics.Debug.WriteLine(info.ToString());
            }

            var topologyBuilder = new TopologyBuilder(db);
            this.SLDBuilder.EditRibbon.Ribbon.Topology = topologyBuilder.Build(terminalInfoList);

            // The traced result maps each distribution component to lists of component paths and
            // is reused for the busbar level lookup, current propagation and the capacitor check
            // below.
            var tracer = new NetworkTracer(db);
            var sldTracedResult = tracer.Trace(this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections);
            var idBusbarLevelDict = this.Ribbon.CalculatePanel.Calculate.GetBusbarLevelObjectId(sldTracedResult);

            // Names are assigned on the new topology before any propagation, and the rebuild flag
            // is cleared once the topology is current.
            SLDNameAssigner sldNameAssigner = new SLDNameAssigner(this.SLDBuilder.EditRibbon.Ribbon.Topology);
            sldNameAssigner.AssignComponentName();
            this.SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = false;
            var sldCompList = this.GetBusbarObjectIds(isMoveCopyFb, sldCompIdColl);

            // Ids absent from the connection map are skipped. Each entry that is present is cast
            // to three propagator types in turn, so every such component must be an
            // SLDPolarityPropogator, an SLDCurrentPropagator and an SLDEarthingPropogator, or the
            // cast throws InvalidCastException. Polarity runs before current, and earthing
            // visibility comes last.
            foreach (var objId in sldCompList)
            {
                if (this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.ContainsKey(objId))
                {
                    var polPropagator = (SLDPolarityPropogator)this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections[objId];
                    polPropagator.Propogate(false);

                    var propagator = (SLDCurrentPropagator)this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections[objId];
                    // Current propagation receives empty strings for its text arguments, together
                    // with the busbar levels, the traced result and the topology computed above.
                    propagator.Propogate(string.Empty, string.Empty, true, string.Empty, string.Empty, idBusbarLevelDict, sldTracedResult, this.SLDBuilder.EditRibbon.Ribbon.Topology);

                    var earthingPropagator = (SLDEarthingPropogator)this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections[objId];
                    // The earthing system passed here is always TN-C, whatever the drawing holds.
                    earthingPropagator.UpdateVisibilityBasedOnEarthingSystem(db, SystemEarthingArrangementEnumeration.TNC);
                }
            }

            // These start empty on purpose: IsCapacitorNetwork fills targetPhi and upsteamValue
            // through ref only while they are still empty, so a non-empty start value would be
            // kept.
            string kva = "";
            string kvar = "";
            string targetPhi = "";
            string upsteamValue = "";
            SLDComponent capacitorComp = null;
            bool isConnectedToCapacitorNetwork = false;
            // Only the first id in the widened list is checked, so that list must hold at least
            // one id or indexing throws. A non-empty trace uses the busbar-aware overload; an
            // empty trace falls back to the overload that only accepts capacitors with no busbar
            // in their stream.
            if (sldTracedResult.Count > 0)
            {
                if (this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.ContainsKey(sldCompList[0]))
                {
                    isConnectedToCapacitorNetwork = this.IsCapacitorNetwork(this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections[sldCompList[0]], sldTracedResult, out kva, out kvar, ref targetPhi, ref upsteamValue, out capacitorComp);
                }
            }
            else
            {
                if (this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections.ContainsKey(sldCompList[0]))
                {
                    isConnectedToCapacitorNetwork = this.IsCapacitorNetwork(this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections[sldCompList[0]], out kva, out kvar, ref targetPhi, ref upsteamValue, out capacitorComp);
                }
            }

            // Circuit-breaker values are updated on both paths, after any capacitor propagation,
            // so a false return still leaves breakers refreshed. The result is true only when a
            // capacitor network was found and propagated; it is also false when IsCapacitorNetwork
            // rejected the network after showing a message.
            var ibPropagator = new SLDCircuitBreakerIbPropagator(this.SLDBuilder.EditRibbon.Ribbon.Topology);
            if (isConnectedToCapacitorNetwork)
            {
                // capacitorComp is non-null whenever the check returned true, but it must also be
                // an SLDCapacitorPropagator for this cast to succeed.
                var comp = (SLDCapacitorPropagator)capacitorComp;
                comp.PropogateCapacitor(db, upsteamValue, kva, kvar, targetPhi);

                ibPropagator.UpdateCircuitBreakerCbValues(db);

            }
            else
            {
                ibPropagator.UpdateCircuitBreakerCbValues(db);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Gets the busbar object ids from fb to components and update the sld
        /// </summary>
        /// <param name="isMoveCopyFb"></param>
        /// <param name="sldCompColl"></param>
        /// <returns></returns>
        internal List<ObjectId> GetBusbarObjectIds(bool isMoveCopyFb, List<ObjectId> sldCompColl)
        {
            List<ObjectId> objIds = new List<ObjectId>();
            // Without move or copy the input is returned as is, duplicates included. With it, each
            // id must be a key in the topology's Connections or the lookup throws
            // KeyNotFoundException. A busbar keeps its own id. Any other component is replaced by
            // the ids of every distribution component its two-way trace reaches, or keeps its own
            // id if it reaches none. Duplicates are dropped and first-seen order is kept.
            if (isMoveCopyFb)
            {
                foreach (var objId in sldCompColl)
                {
                    var connDict = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections;
                    var sldComponent = connDict[objId];
                    if (!(sldComponent is SLDBusbar))
                    {
                        var compTracer = (SldComponentTracer)sldComponent;
                        var tracedConnections = compTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));
                        // Example: a copied breaker and cable that both trace to busbar B yield
                        // just [B]; a component whose trace holds no distribution component yields
                        // its own id.
                        var dbList = tracedConnections.Where(x => x.NetComponent is DistributionComponent).ToList();
                        if (dbList.Count > 0)
                        {
                            foreach (var db in dbList)
                            {
                                if (!objIds.Contains(db.ComponentId.Value))
                                {
                                    objIds.Add(db.ComponentId.Value);
                                }
                            }
                        }
                        else
                        {
                            if (!objIds.Contains(objId))
                            {
                                objIds.Add(objId);
                            }
                        }
                    }
                    else
                    {
                        if (!objIds.Contains(objId))
                        {
                            objIds.Add(objId);
                        }
                    }
                }
            }
            else
            {
                objIds.AddRange(sldCompColl);
            }

            return  objIds;
            
        }
        internal bool IsCapacitorNetwork(SLDComponent comp, out string kva, out string kvar, ref string targetPhi, ref string upsteamValue, out SLDComponent capacitorComp)
        {
            // Used when the network trace is empty. kva and kvar are always returned as "0" by
            // this overload, and capacitorComp starts null.
            bool isConnectedToCapacitorNetwork = false;
            kva = "0";
            kvar = "0";
            capacitorComp = null;

            var compTracer = (SldComponentTracer)comp;
            var tracedConnections = compTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));
            List<SLDBusbar> busbarBeforeCapacitor = tracedConnections.Where(x => x is SLDBusbar).Cast<SLDBusbar>().ToList();

            // Any SLDBusbar in the component's two-way trace makes the result false, with
            // targetPhi and upsteamValue left as passed.
            if (busbarBeforeCapacitor.Count == 0)
            {
                // Every capacitor in the trace is visited. capacitorComp ends as the last one
                // found, targetPhi is taken only while still empty, and upsteamValue becomes "0".
                // Example: with capacitors C1 then C2 and an empty targetPhi, the result holds
                // C1's TargetCosPhi (if non-empty) and capacitorComp C2.
                foreach (var tracedConnection in tracedConnections)
                {
                    var capacitor = tracedConnection.NetComponent as NetCapacitor;
                    if (capacitor != null)
                    {
                        var comp1 = (NetCapacitor)tracedConnection.NetComponent;
                        if (targetPhi == string.Empty)
                        {
                            targetPhi = comp1.TargetCosPhi;
                        }
                        isConnectedToCapacitorNetwork = true;
                        capacitorComp = tracedConnection;
                        upsteamValue = "0";
                    }
                }
            }

            return isConnectedToCapacitorNetwork;
        }

        /// <summary>
        /// Returns true when a component dropped at droppedPt must not be connected, after showing
        /// and logging the reason; false means no error. It first rebuilds the topology and
        /// replaces the one on the ribbon, as Propogate does.
        /// </summary>
        internal bool ValidateBtsDistribution(Database db, Point3d droppedPt, double tolerance, bool distributionBtsPlacement = false)
        {
            bool isErrorPresent = false;
            var synchronizer = new TerminalSynchronizer(db);
            List<ComponentInfo> terminalInfoList = synchronizer.Synchronize();

            var topologyBuilder = new TopologyBuilder(db);
            this.SLDBuilder.EditRibbon.Ribbon.Topology = topologyBuilder.Build(terminalInfoList);

            var dict = this.SLDBuilder.EditRibbon.Ribbon.Topology.Connections;
            ObjectId snaappedObjectId = ObjectId.Null;
            // Each terminal within tolerance records its component id. The scan stops at the first
            // such component that is not a distribution component, so that component wins; if only
            // distribution components lie in range, the last one in list order stays recorded.
            // Example: with tolerance 5, a distribution terminal at distance 3 followed by another
            // component's terminal at distance 4 gives the second component. Every terminal's
            // component id must be a Connections key.
            foreach (var comp in terminalInfoList)
            {
                var pt = comp.Terminal.Point;
                var distTo = pt.DistanceTo(droppedPt);
                if (distTo <= tolerance)
                {
                    snaappedObjectId = comp.ComponentId;
                    var snappedComp1 = dict[snaappedObjectId];
                    if (!(snappedComp1.NetComponent is DistributionComponent))
                    {
                        break;
                    }
                }
            }

            // Nothing within tolerance means no error.
            if (snaappedObjectId != ObjectId.Null)
            {
                var snappedComp = dict[snaappedObjectId];
                var funBunch = this.SLDBuilder.EditRibbon.Ribbon.Topology.FindBunch(snappedComp.NetComponent);
                // A snapped component outside any bunch, placed on a distribution BTS, is accepted
                // when its upstream trace holds two wiring components, or exactly one protection
                // and one wiring component among three traced items. Example: protection, wiring
                // and one other item pass; protection, wiring and two other items fall through to
                // the source message below.
                if (funBunch == null && distributionBtsPlacement)
                {
                    var distTracer = (SldComponentTracer)snappedComp;
                    var tracedCompColl = distTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                    var wiringColl = tracedCompColl.Where(x => x.NetComponent is WiringComponent).Cast<SLDComponent>().ToList();
                    var protColl = tracedCompColl.Where(x => x.NetComponent is ProtectionComponent).Cast<SLDComponent>().ToList();
                    if (wiringColl.Count == 2 || (protColl.Count == 1 && wiringColl.Count == 1 && tracedCompColl.Count == 3))
                    {
                        return isErrorPresent;
                    }
                }

                string msg = string.Empty;
                bool isMsgToBeAdded = true;
                // For other placements, a trace that reaches any busbar ends the check with no
                // error. Capacitor bunches are traced upstream; all other cases, including no
                // bunch, are traced downstream.
                if (!distributionBtsPlacement)
                {
                    var compTracer = (SldComponentTracer)snappedComp;
                    List<SLDComponent> tracedCompColl = null;
                    if (funBunch is CapacitorBunch)
                    {
                        tracedCompColl = compTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(DistributionComponent), true));
                    }
                    else
                    {
                        tracedCompColl = compTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
                    }

                    var sldCompColl = tracedCompColl.Where(x => x is SLDBusbar).Cast<SLDBusbar>().ToList();
                    foreach (var sldComp in sldCompColl)
                    {
                        if (sldComp is SLDBusbar)
                        {
                            return isErrorPresent;
                        }
                    }
                }

                // Reached only when no earlier check returned. A bunch-less component on a BTS
                // placement and a source bunch share the same message, and capacitor bunches get
                // their own. Interconnection bunches are allowed only as the two protection-wiring
                // variants and otherwise get the feeder message. Any other case, including no
                // bunch outside a BTS placement, adds no message and returns false.
                if (funBunch == null && distributionBtsPlacement)
                {
                    msg = CompositeApplicationResource.resSourceCannotConnectDirectlyToDistributionBTS;
                }
                else if (funBunch != null && funBunch is SourceBunch)
                {
                    msg = CompositeApplicationResource.resSourceCannotConnectDirectlyToDistributionBTS;
                }
                else if (funBunch is CapacitorBunch)
                {
                    msg = CompositeApplicationResource.resYouCannotAddCapacitorBankToDistributionBTS;
                }
                else if (funBunch is InterConnectionBunch)
                {
                    if (funBunch is InterConnectionProtectionWiringBunch || funBunch is InterConnectionProtectionWiringBtsBunch)
                    {
                        return isErrorPresent;
                    }
                    msg = CompositeApplicationResource.resYouCannotConnectThisFeederCircuitWithDistributionBTS;
                }
                else
                {
                    isMsgToBeAdded = false;
                }

                // The message is both shown to the user and written to the console log before the
                // error is reported.
                if (isMsgToBeAdded)
                {
                    this.SLDBuilder.EditRibbon.Ribbon.ShowErrorMessage(msg, Views.MsgType.Error);
                    this.SLDBuilder.EditRibbon.Ribbon.LogToConsole(msg);
                    isErrorPresent = true;
                }
            }

            return isErrorPresent;
        }
        /// <summary>
        /// Used when the network trace is not empty. With no busbar in the component's two-way
        /// trace it behaves like the other overload. Otherwise it checks each busbar of the traced
        /// result that also appears in that trace. It returns false after showing a message when
        /// the capacitor layout is rejected or a generator is found upstream, and in those cases
        /// the out and ref values may already be partly set.
        /// </summary>
        internal bool IsCapacitorNetwork(SLDComponent comp, Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult, out string kva, out string kvar, ref string targetPhi, ref string upsteamValue, out SLDComponent capacitorComp)
        {
            bool isConnectedToCapacitorNetwork = false;
            kva = "0";
            kvar = "0";
            capacitorComp = null;

            var compTracer = (SldComponentTracer)comp;
            var tracedConnections = compTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));
            List<SLDBusbar> busbarBeforeCapacitor = tracedConnections.Where(x => x is SLDBusbar).Cast<SLDBusbar>().ToList();

            if (busbarBeforeCapacitor.Count == 0)
            {
                foreach (var tracedConnection in tracedConnections)
                {
                    var capacitor = tracedConnection.NetComponent as NetCapacitor;
                    if (capacitor != null)
                    {
                        var comp1 = (NetCapacitor)tracedConnection.NetComponent;
                        if (targetPhi == string.Empty)
                        {
                            targetPhi = comp1.TargetCosPhi;
                        }
                        isConnectedToCapacitorNetwork = true;
                        capacitorComp = tracedConnection;
                        upsteamValue = "0";
                    }
                }
            }
            else
            {
                // BTS distribution and riser keys are skipped, and every other key must be a
                // NetBusbar or the cast throws. A key is matched by Handle to a busbar from the
                // component's trace, the last match winning; unmatched keys are skipped.
                foreach (var keyValuePair in sldTracedResult)
                {
                    var busbar = keyValuePair.Key;
                    if (busbar is NetBtsDistribution || busbar is NetBtsRiser)
                    {
                        continue;
                    }

                    var netBusbar = (NetBusbar)busbar;
                    SLDBusbar matchingBusbar = null;
                    foreach (var netCompObj in busbarBeforeCapacitor)
                    {
                        var matchingNetCompObj = netCompObj.NetComponent as NetBusbar;
                        if (netBusbar.Handle == matchingNetCompObj.Handle)
                        {
                            matchingBusbar = netCompObj;
                        }
                    }

                    var busbarComp = matchingBusbar;
                    if (matchingBusbar == null)
                    {
                        continue;
                    }
                    else
                    {
                        var compTracer1 = (SldComponentTracer)busbarComp;
                        // The upstream trace from the matched busbar, given the transformer type,
                        // is kept in sldCompColl for the transformer or generator lookup below;
                        // the separate two-way trace supplies the capacitors on this busbar.
                        var sldCompColl = compTracer1.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetPowerTransformer), true));

                        var tracedConnections1 = compTracer1.TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));
                        var capacitorColl = tracedConnections1.Where(x => x is SLDCapacitor).Cast<SLDCapacitor>().ToList();
                        // count is reset for each busbar key. For each capacitor, its upstream
                        // trace given the busbar type is scanned: any busbar other than the
                        // matched one rejects the network with a fixed message, and each hit on
                        // the matched busbar adds one. capacitorComp ends as the last capacitor,
                        // and targetPhi is taken only while still empty.
                        int count = 0;
                        foreach (var sldComp in capacitorColl)
                        {
                            var capacitor = sldComp.NetComponent as NetCapacitor;
                            if (capacitor != null)
                            {
                                isConnectedToCapacitorNetwork = true;
                                var capacitorNetComp = (NetCapacitor)sldComp.NetComponent;
                                if (targetPhi == string.Empty)
                                {
                                    targetPhi = capacitorNetComp.TargetCosPhi;
                                }

                                capacitorComp = sldComp;
                                compTracer1 = (SldComponentTracer)capacitorComp;
                                var busbarCapacitorTraced = compTracer1.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetBusbar), true));
                                foreach (var capactor in busbarCapacitorTraced)
                                {
                                    if (capactor.NetComponent is NetBusbar)
                                    {
                                        if (matchingBusbar != (SLDBusbar)capactor)
                                        {
                                            string msg = "You cannot add a capacitor bank to busbars that are not connected to a source";
                                            this.SLDBuilder.EditRibbon.Ribbon.ShowErrorMessage(msg, MsgType.Error);
                                            this.SLDBuilder.EditRibbon.Ribbon.LogToConsole(msg);
                                            return false;
                                        }
                                        else
                                        {
                                            count++;
                                        }
                                    }
                                }
                            }
                        }

                        // More than one hit rejects the network. Example: two capacitors on busbar
                        // B whose upstream traces each reach B once give count 2 and the
                        // one-capacitor-bank message.
                        if (count > 1)
                        {
                            string msg = CompositeApplicationResource.resYouCannotAddNewCapacitorBankToTheseBusbarOnlyOneCapacitorBankIsAllowed;
                            this.SLDBuilder.EditRibbon.Ribbon.ShowErrorMessage(msg, MsgType.Error);
                            this.SLDBuilder.EditRibbon.Ribbon.LogToConsole(msg);
                            return false;
                        }

                        // kva and kvar come from the matched busbar. Once a capacitor has been
                        // found, each later matched key overwrites them, so the last one wins.
                        // upsteamValue is looked up only while still empty, so the first busbar
                        // that sets it fixes it for later keys.
                        if (isConnectedToCapacitorNetwork)
                        {
                            kva = netBusbar.KVA;
                            kvar = netBusbar.KVAR;
                            if (upsteamValue == string.Empty)
                            {
                                // Every transformer in the upstream trace overwrites upsteamValue,
                                // so the last one wins. A synchronous generator anywhere in the
                                // trace shows an information message and returns false, even after
                                // a transformer value was computed.
                                foreach (var sldCompObj in sldCompColl)
                                {
                                    var trasnformer = sldCompObj.NetComponent as NetPowerTransformer;
                                    if (trasnformer != null)
                                    {
                                        var comp1 = (NetPowerTransformer)sldCompObj.NetComponent;
                                        // Transformer ratings are read from the component's
                                        // attribute block in the host application's working
                                        // database, since this method takes no database argument.
                                        var ratedPower = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "SR", HostApplicationServices.WorkingDatabase);
                                        var insulation = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "Insulation", HostApplicationServices.WorkingDatabase);
                                        var lossType = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "LossesType", HostApplicationServices.WorkingDatabase);
                                        var connectInput = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "ConnectionInput", HostApplicationServices.WorkingDatabase);
                                        var connectOutput = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "ConnectionOutput", HostApplicationServices.WorkingDatabase);
                                        var currentDemand = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "CurrentDemand", HostApplicationServices.WorkingDatabase);
                                        var strVoltage = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetAttribute(sldCompObj.AttributeId.Value, "Vr", HostApplicationServices.WorkingDatabase);
                                        // Only the second '/'-separated part is used as the
                                        // voltage, so a value shaped "a/b" yields "b", and Vr must
                                        // contain a '/' or the index throws.
                                        var voltages = strVoltage.Split('/');
                                        var voltage = voltages[1];

                                        // Each attribute text is converted with IEC regional rules
                                        // into the matching NetPowerTransformer property value.
                                        // These values feed the transformer sizing from the
                                        // calculate panel, whose property list builds a
                                        // configuration for a new MVSourceBunch. The displayed
                                        // default Qr from that configuration becomes upsteamValue.
                                        var transOrchestrator = new PropertyDecorationImplementor(comp1.GetType());
                                        var sr = transOrchestrator.Migrate<NetPowerTransformer>(x => x.Sr, ratedPower, RegionalTypeEnumeration.IEC);
                                        var vr = transOrchestrator.Migrate<NetPowerTransformer>(x => x.Vr, voltage, RegionalTypeEnumeration.IEC);
                                        var insulLevel = transOrchestrator.Migrate<NetPowerTransformer>(x => x.Insulation, insulation, RegionalTypeEnumeration.IEC);
                                        var lossesType = transOrchestrator.Migrate<NetPowerTransformer>(x => x.LossesType, lossType, RegionalTypeEnumeration.IEC);
                                        var conInput = transOrchestrator.Migrate<NetPowerTransformer>(x => x.ConnectionInput, connectInput, RegionalTypeEnumeration.IEC);
                                        var conOutput = transOrchestrator.Migrate<NetPowerTransformer>(x => x.ConnectionOutput, connectOutput, RegionalTypeEnumeration.IEC);
                                        ConfigFactory configFactory = new ConfigFactory();
                                        MVSourceBunch sourceBunch = new MVSourceBunch();
                                        var details = this.Ribbon.CalculatePanel.Calculate.GetTransformerSizing(sr, currentDemand, vr, lossesType, conInput, conOutput, insulLevel, true);
                                        var configParam = configFactory.Create(comp1, details.PropertyList, sourceBunch, null);
                                        var prop = configParam.GetProperty<NetPowerTransformer>(x => x.Qr);
                                        upsteamValue = prop.DisplayedDefaultValue.ToString();
                                    }
                                    else if (sldCompObj.NetComponent is NetSynchronousGenerator)
                                    {
                                        string msg = CompositeApplicationResource.resTheInstallationDoesNotReqirePowerFactorCorrection;
                                        this.SLDBuilder.EditRibbon.Ribbon.ShowErrorMessage(msg, MsgType.Information);
                                        this.SLDBuilder.EditRibbon.Ribbon.LogToConsole(msg);
                                        return false;
                                    }
                                }
                            }

                            // Falls back to "0" when no transformer in the upstream trace supplied
                            // a value.
                            if (upsteamValue == string.Empty)
                            {
                                upsteamValue = "0";
                            }
                        }
                    }
                }
            }

            // True only if a capacitor was found on a matched busbar, or, when the trace holds no
            // busbar, anywhere in the trace.
            return isConnectedToCapacitorNetwork;
        }

        #endregion
    }
}
