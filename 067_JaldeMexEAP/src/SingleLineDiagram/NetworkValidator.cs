/*
 * Collects network defects from a synchronized single-line diagram topology by running a fixed
 * sequence of separate validators over its terminal list, connections, traced result and networks.
 * Every defect they return is appended to one list. The drawing database given to the constructor
 * is handed to each validator. When the caller asks for minimum-requirement checks, three further
 * topology walks run: per-bunch source and load counts, sources feeding sub-distribution busbars,
 * and sources or feeder circuits reaching BTS distributions and risers. Those walks trace
 * downstream from SLD components and report each defect as a GenericError at the origin, tied to
 * the offending component's handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.SingleLineDiagram;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using AcGe = Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class named NetWork Validator ,which holds methods to valdiate the synchronization
    /// </summary>
    public class NetworkValidator
    {
        /// <summary>
        /// Drawing database shared by every validator this class creates, set once in the
        /// constructor.
        /// </summary>
        private readonly Database _db = null;
        
        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="db"></param>
        public NetworkValidator(Database db)
        {
            _db = db;
        }
        
        /// <summary>
        /// Validate the network
        /// </summary>
        /// <param name="topology">SLDTopology object instance</param>
        /// <returns>Returns the defect list</returns>
        public List<Defect> Validate(SLDTopology topology, bool bCheckNetworkMinRequirement = false)
        {
            // Defects are appended in the order the validators run, so duplicate-terminal defects
            // come first and the optional minimum-requirement defects come last; no validator's
            // result stops the ones after it.
            var defects = new List<Defect>();

            var DuplicateTerminalsValidator = new DuplicateTerminalsValidator(_db);
            var defects1 = DuplicateTerminalsValidator.Validate(topology.SynchronizedList);
            defects.AddRange(defects1);


            var componentConnectionValidator = new ComponentConnectionValidator(_db);
            var defects2 = componentConnectionValidator.Validate(topology.Connections);
            defects.AddRange(defects2);


            var TerminalPositionValidator = new TerminalPositionValidator(_db);
            var defectsTerminalPosition = TerminalPositionValidator.Validate(topology.SynchronizedList);
            defects.AddRange(defectsTerminalPosition);


            var FunctionalBlockValidator = new FunctionalBlockValidator(_db);
            var FunctionalBlockdefects = FunctionalBlockValidator.Validate(topology.SldTracedResult);
            defects.AddRange(FunctionalBlockdefects);

            var LoadPowerSumValidator = new LoadPowerSumValidator(_db);
            var LoadPowerdefect = LoadPowerSumValidator.Validate(topology);
            defects.AddRange(LoadPowerdefect);

            var NameDuplicationDefects = new DuplicateNameValidator(_db);
            var DistributionBunchList = NameDuplicationDefects.Validate(topology.Networks);
            defects.AddRange(DistributionBunchList);

            var CapacitorBlockValidatorDefects = new CapacitorBlockValidator(_db);
            // The second argument is passed as null here, and the capacitor check receives the
            // whole topology.
            var CapacitorBlockDefects = CapacitorBlockValidatorDefects.Validate(topology, null);
            defects.AddRange(CapacitorBlockDefects);

            // Runs with no edited component and no new earthing system, so the topology is checked
            // as it stands.
            var EarthingValidationList = ValidateEarthingSystem(topology);
            defects.AddRange(EarthingValidationList);
            
            // These three checks run only when the flag is set; the default call skips them.
            if (bCheckNetworkMinRequirement)
            {
                var minRequirementDefects = ValidateNetworkMinimumRequirement(topology);
                defects.AddRange(minRequirementDefects);

                var lstNrmSubBusErrors = ValidateSubBusbar(topology);
                defects.AddRange(lstNrmSubBusErrors);

                var lstBtsDistributionError = ValidateBtsDistribution(topology);
                defects.AddRange(lstBtsDistributionError);
            }

            return defects;
        }

        /// <summary>
        /// No source validation to be performed at sub bus level.
        /// </summary>
        /// <param name="topo"></param>
        /// <returns></returns>
        public List<Defect> ValidateSubBusbar(SLDTopology topo)
        {
            var lstDefect = new List<Defect>();

            // Only busbar distribution bunches are examined, and every other network kind is
            // skipped.
            foreach (var dBunch in topo.Networks)
            {
                var bbDistBunch = dBunch as BusbarDistributionBunch;
                if (bbDistBunch == null)
                    continue;

                var dSld = topo.FindSLDComponent(bbDistBunch.Distribution);
                var traceHandler = ((SldComponentTracer)dSld);
                // Traces downstream from the bunch's distribution component and keeps only
                // busbars, so that busbars fed from this one can be found.
                var downStreams = traceHandler.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream,
                    false, false, null, true));

                var downSldBbs = downStreams.Where(x => x is SLDBusbar).Cast<SLDBusbar>().ToList();

                foreach (var bb in downSldBbs)
                {
                    var pBbDBunch = topo.FindBunch(bb.NetComponent);
                    // A busbar belonging to the same bunch being traced from is not a sub-busbar,
                    // so it is skipped.
                    if (pBbDBunch == dBunch)
                        continue;

                    // A sub-busbar whose own bunch has any SourceBunch upstream yields one defect
                    // per such busbar.
                    if (pBbDBunch.Upstream.Find(x => x is SourceBunch) != null)
                    {
                        // The component handle is held as a hexadecimal string, so for example
                        // "1A3" parses to 419, which rebuilds the AutoCAD Handle the defect points
                        // at.
                        var id = Convert.ToInt64(bb.NetComponent.Handle, 16);
                        var handle = new Handle(id);
                        var msg = string.Format("Currently sources are not allowed at sub distribution level");
                        // Defects use the origin as their location, and the handle is what
                        // identifies the component.
                        var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                        lstDefect.Add(error);
                    }
                }
            }

            return lstDefect;
        }

        /// <summary>
        /// Source cant be connected directly to btsdistribution
        /// </summary>
        /// <param name="topo"></param>
        /// <returns></returns>
        public List<Defect> ValidateBtsDistribution(SLDTopology topo)
        {
            var lDefect = new List<Defect>();

            var listDownSLD = new List<SLDComponent>();

            // The first pass collects the distribution component of each busbar distribution, BTS
            // distribution and BTS riser bunch. Other bunch kinds leave comp null and add nothing.
            foreach (var dBunch in topo.Networks)
            {
                SLDComponent comp = null;
                if (dBunch is BusbarDistributionBunch)
                {
                    var bbDistBunch = dBunch as BusbarDistributionBunch;
                    if (bbDistBunch == null)
                        continue;

                    comp = topo.FindSLDComponent(bbDistBunch.Distribution);
                }
                else if(dBunch is BtsDistributionBunch)
                {
                    var bbDistBunch = dBunch as BtsDistributionBunch;
                    if (bbDistBunch == null)
                        continue;
                    
                    comp = topo.FindSLDComponent(bbDistBunch.Distribution);
                }
                else if (dBunch is BtsRiserBunch)
                {
                    var bbDistBunch = dBunch as BtsRiserBunch;
                    if (bbDistBunch == null)
                        continue;

                    comp = topo.FindSLDComponent(bbDistBunch.Distribution);
                }

                if (comp != null) 
                    listDownSLD.Add(comp);
            }

            // For each collected component, any BTS distribution or riser found downstream whose
            // bunch has a SourceBunch upstream produces one defect.
            foreach (var l in listDownSLD)
            {
                var dSld = (l as SLDComponent);

                var traceHandler = ((SldComponentTracer)dSld);
                var downStreams = traceHandler.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream,
                    false, false, null, true));

                var downSldDBtss = downStreams.Where(x => x is SLDBtsDistribution).Cast<SLDBtsDistribution>().ToList();

                foreach (var bb in downSldDBtss)
                {
                    var pBbDBunch = topo.FindBunch(bb.NetComponent);

                    if (pBbDBunch.Upstream.Find(x => x is SourceBunch) != null)
                    {
                        var id = Convert.ToInt64(bb.NetComponent.Handle, 16);
                        var handle = new Handle(id);
                        var msg = CompositeApplicationResource.resSourceCannotConnectDirectlyToDistributionBTS;
                        var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                        lDefect.Add(error);
                    }
                }

                var downSldbtsrs = downStreams.Where(x => x is SLDBtsRiser).Cast<SLDBtsRiser>().ToList();

                foreach (var bb in downSldbtsrs)
                {
                    var pBbDBunch = topo.FindBunch(bb.NetComponent);

                    if (pBbDBunch.Upstream.Find(x => x is SourceBunch) != null)
                    {
                        var id = Convert.ToInt64(bb.NetComponent.Handle, 16);
                        var handle = new Handle(id);
                        var msg = CompositeApplicationResource.resSourceCannotConnectDirectlyToDistributionBTS;
                        var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                        lDefect.Add(error);
                    }
                }
            }

            // The second pass goes over interconnection bunches from the flat functional block
            // list, and each subtype supplies the component to trace from.
            var interBunches = topo.FlatFBList.FindAll(x => x is InterConnectionBunch).ToList();

            foreach (var i in interBunches)
            {
                NetComponent switchGear = null;
                var internConnSwtBunch = false;
                
                // The type tests run in order and the first match wins. If one of these types
                // derives from another, reordering the tests changes which component is picked.
                if (i is InterConnectionProtectionWiringSwitchBunch)
                {
                    var conn = i as InterConnectionProtectionWiringSwitchBunch;
                    switchGear = conn.Switchgear;
                }
                else if(i is InterConnectionProtectionWiringProtectionBunch)
                {
                    var conn = i as InterConnectionProtectionWiringProtectionBunch;
                    switchGear = conn.BottomProtection;
                }
                else if(i is InterConnectionProtectionWiringBunch)
                {
                    // This subtype and the three after it set the flag, so they are skipped below.
                    // Only the wiring-switch and wiring-protection kinds reach the downstream
                    // trace.
                    var conn = i as InterConnectionProtectionWiringBunch;
                    switchGear = conn.Connector;
                    internConnSwtBunch = true;
                }
                else if(i is InterConnectionProtectionWiringBtsBunch)
                {
                    var conn = i as InterConnectionProtectionWiringBtsBunch;
                    switchGear = conn.Bts;
                    internConnSwtBunch = true;
                }
                else if(i is InterConnectionProtectionBunch)
                {
                    var conn = i as InterConnectionProtectionBunch;
                    switchGear = conn.Protection;
                    internConnSwtBunch = true;
                }
                else if(i is InterConnectionSwitchBunch)
                {
                    var conn = i as InterConnectionSwitchBunch;
                    switchGear = conn.Switchgear;
                    internConnSwtBunch = true;
                }
                
                var swtGearSld = topo.FindSLDComponent(switchGear);

                // The lookup above runs for every interconnection bunch, but only the two
                // unflagged kinds are traced.
                if (internConnSwtBunch)
                {
                    continue;
                }

                var traceHandler = ((SldComponentTracer)swtGearSld);
                // Unlike the earlier traces, this one passes DistributionComponent as the type
                // argument of TraceParam.
                var downStreams = traceHandler.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream,
                    false, false, typeof(DistributionComponent), true));

                var downSldDBtss = downStreams.Where(x => x is SLDBtsDistribution).Cast<SLDBtsDistribution>().ToList();

                // A feeder with one or more BTS distributions downstream adds a single defect
                // rather than one per distribution. The riser check below can add a second defect
                // for the same feeder.
                if (downSldDBtss.Count > 0)
                {
                    var id = Convert.ToInt64(swtGearSld.NetComponent.Handle, 16);
                    var handle = new Handle(id);
                    var msg = CompositeApplicationResource.resYouCannotConnectThisFeederCircuitWithDistributionBTS;
                    var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                    lDefect.Add(error);
                }

                var downSldbtsrs = downStreams.Where(x => x is SLDBtsRiser).Cast<SLDBtsRiser>().ToList();

                if (downSldbtsrs.Count > 0)
                {
                    var id = Convert.ToInt64(swtGearSld.NetComponent.Handle, 16);
                    var handle = new Handle(id);
                    var msg = CompositeApplicationResource.resYouCannotConnectThisFeederCircuitWithDistributionBTS;
                    var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                    lDefect.Add(error);
                }
            }

            return lDefect;
        }

        /// <summary>
        /// Validate the earthing system to be ensured as correct in old design.
        /// </summary>
        /// <param name="topology"></param>
        /// <returns></returns>
        public List<Defect> ValidateEarthingSystem(SLDTopology topology, NetComponent editComponent = null, string newEarthingSystem = null)
        {
            // Also callable on its own. editComponent and newEarthingSystem go unchanged to
            // EarthingSystemValidator, and passing null for both checks the topology as stored.
            var earthingValidator = new EarthingSystemValidator(_db);
            var defects = earthingValidator.Validate(topology, editComponent, newEarthingSystem);

            return defects;
        }

        /// <summary>
        /// Validate the downstreams and upstreams.
        /// </summary>
        /// <param name="topology"></param>
        /// <returns></returns>
        public List<Defect> ValidateNetworkMinimumRequirement(SLDTopology topology)
        {
            var defects = new List<Defect>();
            
            // Each network bunch can yield up to three defects: unsupported multiple sources, no
            // load, and no source.
            foreach (var dBunch in topology.Networks)
            {
                var isBtsBunch = false;
                // BTS distribution and riser bunches only change the wording of the missing-source
                // message.
                if (dBunch is BtsDistributionBunch || dBunch is BtsRiserBunch)
                    isBtsBunch = true;

                if (dBunch.Upstream.Count > 1)
                {
                    var isParallelConnected = true;

                    // With several upstreams, the bunch passes only when the mapping is non-empty
                    // and the first list from its values holds at least one fewer entry than the
                    // upstream count. For example, with 3 upstreams a list of 2 passes, while a
                    // list of 1 or an empty mapping is reported.
                    if (dBunch.ParallelSourceBunchMapping.Values.ToList().Count > 0 &&
                        dBunch.ParallelSourceBunchMapping.Values.ToList()[0].Count >= (dBunch.Upstream.Count - 1))
                        isParallelConnected = false;

                    if (isParallelConnected)
                    {
                        // The defect is anchored on the bunch's first component.
                        var nc = dBunch.Components.ToList()[0];
                        var id = Convert.ToInt64(nc.Handle, 16);
                        var handle = new Handle(id);
                        var msg = string.Format(CompositeApplicationResource.resCurrentlyBusbarWithMultipleSourceIsNotSupported);
                        var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                        defects.Add(error);
                    }
                }

                // A bunch with no downstream has no load to calculate with.
                if (dBunch.Downstream.Count <= 0)
                {
                    var nc = dBunch.Components.ToList()[0];
                    var id = Convert.ToInt64(nc.Handle, 16);
                    var handle = new Handle(id);
                    var msg = string.Format(CompositeApplicationResource.resBusbarMustHaveAtLeastOneLoadToPerformCalculation);
                    var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                    defects.Add(error);
                }

                // No upstream means no source, so a bunch with neither upstream nor downstream
                // gets both defects.
                if (dBunch.Upstream.Count <= 0)
                {
                    var nc = dBunch.Components.ToList()[0];
                    var id = Convert.ToInt64(nc.Handle, 16);
                    var handle = new Handle(id);
                    var msg = string.Format(CompositeApplicationResource.resBusbarMustHaveAtLeastOneSourceToPerformCalculation);
                    if (isBtsBunch) {
                        msg = string.Format(CompositeApplicationResource.resBtsDistributionMustHaveAtLeastOneSourceToPerformCalculation);
                    }
                    var error = new GenericError(new AcGe.Point3d(0, 0, 0), handle, msg);
                    defects.Add(error);
                }
            }

            return defects;
        }
    }
}
