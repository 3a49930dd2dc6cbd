/*
 * Builds the electrical topology of a single-line diagram from a list of terminal records, where
 * each record pairs a block with one of its terminal points. ConnectTerminals fills the shared
 * connections dictionary with one SLDComponent per block and links neighbours whose terminals
 * coincide. GetConnections and Build both call it first and throw a DefectException if it reports
 * defects. Build then traces the network with NetworkTracer, groups the traced components by
 * busbar, level and column into functional bunches through GetNetworks, and hands the assembled
 * SLDTopology to PolarityPropogator. GetParallelConnectedSourceBunch also reads the connections
 * dictionary, so it depends on ConnectTerminals having filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// This class is responsible for building the electrical topology. 
    /// This class defines methods for validating duplicate terminals and connecting terminals.
    /// </summary>
    public class TopologyBuilder
    {
        /// <summary>
        /// Database used for block names, dynamic properties and UpdateProperties;
        /// GetParallelConnectedSourceBunch reads from the working database instead.
        /// </summary>
        readonly Database _db = null;
        /// <summary>
        /// One SLDComponent per block ObjectId, shared by ConnectTerminals, GetConnections, Build
        /// and GetParallelConnectedSourceBunch. This same dictionary object is handed back to
        /// callers and is cleared by the next call that passes the duplicate check, so a reference
        /// a caller holds will change on the next build.
        /// </summary>
        readonly Dictionary<ObjectId, SLDComponent> connections = new Dictionary<ObjectId, SLDComponent>();
        /// <summary>
        /// Distance in drawing units below which two terminal points count as one connection point.
        /// It is also used to match a measured source distance against its Distance property.
        /// </summary>
        readonly double _tolerance = 0.001;

        readonly NetworkTracer tracer = null;
        readonly SLDComponentFactory factory = new SLDComponentFactory();

        /// <summary>
        /// Constructor of TopologyBuilder class.
        /// </summary>
        /// <param name="db">The db to work upon. Typically this should be the AutoCad Database.</param>
        public TopologyBuilder(Database db)
        {
            _db = db;
            // The tracer works on the same database as the builder.
            tracer = new NetworkTracer(db);
        }

        /// <summary>
        /// This method will connect terminals and create NetComponents for each term of an electrical component.
        /// </summary>
        /// <param name="syncronizedList">List of components to work upon.</param>
        /// <returns>List of errors if any.</returns>
        private List<Defect> ConnectTerminals(List<ComponentInfo> syncronizedList)
        {
            var defects = new List<Defect>();
            // The duplicate check runs before anything changes. If it finds defects, they are
            // returned as they are and connections keeps whatever the previous call left in it.
            var duplicateTerminalsValidator = new DuplicateTerminalsValidator(_db);
            var duplicateTermDefects = duplicateTerminalsValidator.Validate(syncronizedList);

            if (duplicateTermDefects.Count > 0)
                return duplicateTermDefects;

            connections.Clear();
            // Only neighbouring entries are compared, so the list must be ordered with coincident
            // terminals next to each other, as the X-then-Y order of ComponentInfo.CompareTo
            // gives. Starting at 1 means a list with zero or one entries links nothing and returns
            // no defects. Three coincident terminals A, B and C link A–B and B–C but not A–C.
            for (var i = 1; i < syncronizedList.Count; i++)
            {
                var previousComp = syncronizedList[i - 1];
                var currentComp = syncronizedList[i];
                // Block names for both entries are looked up on every pass, though each is used
                // only when its SLDComponent is first created.
                var previousCompName = Utils.Instance.Dwg.GetBlockName(_db, previousComp.ComponentId);
                var currentCompName = Utils.Instance.Dwg.GetBlockName(_db, currentComp.ComponentId);

                SLDComponent previousSldComp = null;

                // A block with several terminals appears once per terminal, so the SLDComponent
                // made for its first entry is reused for the rest.
                if (connections.ContainsKey(previousComp.ComponentId))
                {
                    previousSldComp = connections[previousComp.ComponentId];
                }
                else
                {
                    // The Visibility1 value selects the component variant in the factory. A
                    // missing property gives an empty string, while a non-string value gives null
                    // through the as cast.
                    var visibilityProperty = Utils.Instance.Dwg.GetDynamicProperty(_db,previousComp.ComponentId,"Visibility1");
                    var visibleStateValue = string.Empty;
                    if (visibilityProperty != null)
                    {
                        visibleStateValue = visibilityProperty as string;
                    }


                    previousSldComp = factory.Create(previousCompName, visibleStateValue);
                   

                    previousSldComp.ComponentId = previousComp.ComponentId;
                    previousSldComp.AttributeId = previousComp.AttributeId;
                    // The handle is stored as uppercase hexadecimal with no padding; for example,
                    // handle value 255 becomes "FF".
                    previousSldComp.NetComponent.Handle = string.Format("{0:X}", previousComp.Handle.Value);
                    connections.Add(previousComp.ComponentId, previousSldComp);
                }

                SLDComponent currentSldComp = null;

                // Mirrors the previous-component branch, so whichever entry reaches a block first
                // creates its SLDComponent.
                if (connections.ContainsKey(currentComp.ComponentId))
                {
                    currentSldComp = connections[currentComp.ComponentId];
                }
                else
                {
                    var visibilityProperty = Utils.Instance.Dwg.GetDynamicProperty(_db, currentComp.ComponentId, "Visibility1");
                    var visibleStateValue = string.Empty;
                    if (visibilityProperty != null)
                    {
                        visibleStateValue = visibilityProperty as string;
                    }

                    currentSldComp = factory.Create(currentCompName, visibleStateValue);

                    currentSldComp.ComponentId = currentComp.ComponentId;
                    currentSldComp.AttributeId = currentComp.AttributeId;
                    currentSldComp.NetComponent.Handle = string.Format("{0:X}", currentComp.Handle.Value);
                    connections.Add(currentComp.ComponentId, currentSldComp);
                }

                // Connect terminals

                if (previousSldComp.ComponentId != currentSldComp.ComponentId &&
                    previousComp.Terminal.Point.DistanceTo(currentComp.Terminal.Point) < _tolerance)
                {
                    // Both directions are added, so each component lists the other under its own
                    // terminal number. Each try is separate: a failure on one side still lets the
                    // other side run, and any exception is recorded as a DuplicateTerminalsError
                    // at that terminal's point and handle instead of ending the loop.
                    try
                    {
                        previousSldComp.Terminals.Add(previousComp.Terminal.TerminalNumber, currentSldComp);
                    }
                    catch (Exception)
                    {
                        var defect = new DuplicateTerminalsError(previousComp.Terminal.Point, previousComp.Handle,
                            "Duplicate terminals");
                        defects.Add(defect);
                    }
                    try
                    {
                        currentSldComp.Terminals.Add(currentComp.Terminal.TerminalNumber, previousSldComp);
                    }
                    catch (Exception)
                    {
                        var defect = new DuplicateTerminalsError(currentComp.Terminal.Point, currentComp.Handle,
                            "Duplicate terminals");
                        defects.Add(defect);
                    }
                }
            }

            // Defects here come only from the linking step; defects found by the validator were
            // returned earlier.
            return defects;
        }

        /// <summary>
        /// Method for getting the SLD component's connections to it's neighbouring components.
        /// </summary>
        /// <param name="syncronizedList">The list of components to work upon.</param>
        /// <returns>Entire connection list for each eletrical component.</returns>
        internal Dictionary<ObjectId, SLDComponent> GetConnections(List<ComponentInfo> syncronizedList)
        {
            // Same steps as the first half of Build, returning the linked components without
            // tracing them.
            var defects = ConnectTerminals(syncronizedList);

            if (defects.Count > 0)
            {
                throw new DefectException(defects);
            }

            foreach (var c in connections)
            {
                // UpdateProperties runs only after every link exists, and it covers every
                // component, including ones with no neighbours.
                c.Value.UpdateProperties(_db);
            }

            return connections;
        }

        /// <summary>
        /// Method for building the electrical network topology.
        /// </summary>
        /// <param name="syncronizedList">List of components to build the network upon.</param>
        /// <returns>Returns the electrical topology object.</returns>
        public SLDTopology Build(List<ComponentInfo> syncronizedList)
        {
            var defects = ConnectTerminals(syncronizedList);

            if (defects.Count > 0)
            {
                throw new DefectException(defects);
            }

            foreach (var c in connections)
            {
                c.Value.UpdateProperties(_db);
            }

            // Tracing needs the finished links. GetNetworks regroups the traced paths, so it must
            // run after Trace.
            var sldTracedResult = tracer.Trace(connections);
            var netTracedResult = tracer.GetNetComponentTrace(sldTracedResult);
            var networks = GetNetworks(sldTracedResult);

            // The topology is assembled before polarity propagation so the propagator can read the
            // connections, traces and networks; FlatFBList is filled in afterwards from its
            // result.
            var sldTopologyObject = new SLDTopology
            {
                Connections = connections,
                NetTracedResult = netTracedResult,
                Networks = networks,
                SldTracedResult = sldTracedResult,
                SynchronizedList = syncronizedList
            };

            var polarityPropogator = new PolarityPropogator();
            var flatList = polarityPropogator.GetList(sldTopologyObject);

            sldTopologyObject.FlatFBList = flatList;

            return sldTopologyObject;
        }


        /// <summary>
        /// This method will create a map of list of components for each column in the network.
        /// </summary>
        /// <param name="compList">Components to create the mapping for.</param>
        /// <returns>Dictionary of column number and List of components in that column.</returns>
        Dictionary<int, List<SLDComponent>> GetColumnComponents(List<SLDComponent> compList)
        {
            // Groups components by column and keeps their input order within each column; for
            // example, columns 2, 0, 2 give {2: [first, third], 0: [second]}.
            var colCompDict = new Dictionary<int, List<SLDComponent>>();

            foreach (var component in compList)
            {
                if (colCompDict.ContainsKey(component.LevelColumn.Column))
                {
                    colCompDict[component.LevelColumn.Column].Add(component);
                }
                else
                {
                    var list = new List<SLDComponent>();
                    list.Add(component);
                    colCompDict.Add(component.LevelColumn.Column, list);
                }
            }

            return colCompDict;
        }

        /// <summary>
        /// This method will connect busbars to other electrical components.
        /// </summary>
        /// <param name="bunchDict">The electrical components mapping for each column in the network.</param>
        void ConnectToBusbar(Dictionary<int, List<FunctionalBunch>> bunchDict)
        {
            // Holds the most recently seen DistributionBunch and is not reset between levels.
            // Bunches that come before the first busbar are skipped, and later ones attach to the
            // busbar seen last.
            DistributionBunch busbar = null;
            foreach (var colBunchEntry in bunchDict)
            {
                foreach (var bunch in colBunchEntry.Value)
                {
                    if (bunch is DistributionBunch)
                    {
                        busbar = bunch as DistributionBunch;
                    }
                    else if (busbar != null)
                    {
                        // Source bunches feed the busbar from upstream; every other bunch,
                        // including interconnections, is placed downstream.
                        if (bunch is SourceBunch)
                            busbar.Upstream.Add(bunch);
                        else
                            busbar.Downstream.Add(bunch);
                    }
                }
            }

            // Keys are read as the consecutive integers i-1 and i, so the keys must be 0 through
            // Count-1, otherwise the lookup throws KeyNotFoundException. Interconnections at level
            // i-1 are paired by index with busbars at level i; with two interconnections and one
            // busbar, only the first interconnection gets a downstream busbar.
            for (var i = 1; i < bunchDict.Keys.Count; i++)
            {
                var interConnectionList =
                    bunchDict[i - 1].Where(x => x is InterConnectionBunch).Cast<InterConnectionBunch>().ToList();
                var busbarList = bunchDict[i].Where(x => x is DistributionBunch).Cast<DistributionBunch>().ToList();
                if (interConnectionList == null || busbarList == null)
                {
                    var errorMsg = string.Format(Plugin.Resources.CompositeApplicationResource.resNetworkIsInValid);
                    throw new Common.GenericException(errorMsg);
                }

                for (var j = 0; j < interConnectionList.Count; j++)
                {
                    var icBunch = interConnectionList[j];
                    if (j < busbarList.Count)
                    {
                        var busbarBunch = busbarList[j];
                        icBunch.Downstream.Add(busbarBunch);
                    }
                }
            }
        }

        List<DistributionBunch> GetNetworks(Dictionary<DistributionComponent, List<List<SLDComponent>>> sldTracedResult)
        {
            // Holds one DistributionBunch per traced busbar, each with its connected bunches
            // attached.
            var networks = new List<DistributionBunch>();

            var funcBunchFactory = new FunctionalBunchFactory();

            var busbarToComponentsMapping =
                new Dictionary<DistributionComponent, Dictionary<int, List<SLDComponent>>>();

            // Will convert Dictionary<DistributionComponent, List<List<SLDComponent>>> 
            // to Dictionary<DistributionComponent, Dictionary<Level, List<SLDComponent>>>
            foreach (var busbarMapping in sldTracedResult)
            {
                // The first phase regroups each busbar's traced paths by level. A component that
                // lies on several paths is added once per path.
                var busbar = busbarMapping.Key;
                var levelToComponentMapping = new Dictionary<int, List<SLDComponent>>();
                busbarToComponentsMapping.Add(busbar, levelToComponentMapping);

                foreach (var path in busbarMapping.Value)
                {
                    foreach (var sldComponent in path)
                    {
                        if (levelToComponentMapping.ContainsKey(sldComponent.LevelColumn.Level))
                        {
                            levelToComponentMapping[sldComponent.LevelColumn.Level].Add(sldComponent);
                        }
                        else
                        {
                            var list = new List<SLDComponent>();
                            list.Add(sldComponent);
                            levelToComponentMapping.Add(sldComponent.LevelColumn.Level, list);
                        }
                    }
                }
            }

            // The second phase turns each level's columns into functional bunches, giving a
            // level-to-bunch-list map that ConnectToBusbar then wires together.
            foreach (var busbarMapping in busbarToComponentsMapping)
            {
                var columnToBunchDict = new Dictionary<int, List<FunctionalBunch>>();
                // The same busbar object is reused for every level of this network that lacks its
                // own distribution bunch.
                var busbar = funcBunchFactory.Create(busbarMapping.Key) as DistributionBunch;

                foreach (var networkMapping in busbarMapping.Value)
                {
                    var colToComponentsMapping = GetColumnComponents(networkMapping.Value);
                    var functionalBunchList = new List<FunctionalBunch>();

                    foreach (var entry in colToComponentsMapping)
                    {
                        var netCompList = new List<NetComponent>();
                        entry.Value.ForEach(x => netCompList.Add(x.NetComponent));
                        var funcBunch = funcBunchFactory.Create(netCompList);
                        functionalBunchList.Add(funcBunch); // will have all the bunches for a particular level
                    }

                    // When a level has no distribution bunch, the network's busbar is put first so
                    // the running busbar in ConnectToBusbar attaches that level's sources and
                    // loads to it.
                    var distBunch = functionalBunchList.Find(x => x is DistributionBunch);
                    if (distBunch == null)
                    {
                        functionalBunchList.Insert(0, busbar);
                    }

                    // The key is the level number, which ConnectToBusbar treats as consecutive
                    // indices.
                    columnToBunchDict.Add(networkMapping.Key, functionalBunchList);
                }

                ConnectToBusbar(columnToBunchDict);
                // Runs after ConnectToBusbar because it reads the busbar's Upstream list.
                GetParallelConnectedSourceBunch(busbar);
                networks.Add(busbar);
            }

            return networks;
        }

        public void GetParallelConnectedSourceBunch(DistributionBunch busbar)
        {
            // With no upstream bunches, the existing mapping is left untouched; otherwise it is
            // cleared and rebuilt.
            if (busbar.Upstream.Count > 0)
            {
                busbar.ParallelSourceBunchMapping.Clear();
                var sourceBunchList = busbar.Upstream.Where(x => x is SourceBunch).ToList();
                var distanceWithSourceList = new List<ParallelComponentInfo>();
                var distanceWithoutSourceList = new List<ParallelComponentInfo>();
                
                // Sources are split by their Visibility1 state: WithSource blocks act as
                // references, and the others carry Distance and Lookup1 offsets. Because the
                // mapping was cleared first, an LVSourceBunch anywhere in the list leaves it
                // empty.
                foreach (var funcBunch in sourceBunchList)
                {
                    //Don't do any other Operation for buchbar that has been connected to LV utility source
                    if (funcBunch is LVSourceBunch)
                        return;
                    
                    // Only the bunch's first NetComponent is used to find its block, by matching
                    // NetComponent against each SLDComponent in connections.
                    var netComp = funcBunch.Components.ToList()[0];
                    var listSldComps = connections.Values.ToList();
                    var sldComp = listSldComps.Find(x => x.NetComponent == netComp);

                    var parallelCompInfo = new ParallelComponentInfo();

                    //Adding Distance and Lookup1 value for each Source bunch connected to Busbar
                    var visibility1 = Utils.Instance.Dwg.GetDynamicProperty(HostApplicationServices.WorkingDatabase, (ObjectId) sldComp.ComponentId,"Visibility1").ToString();
                    parallelCompInfo.Bunch = (SourceBunch) funcBunch;
                    var terminals = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                    sldComp.GetTerminals(HostApplicationServices.WorkingDatabase,
                        sldComp.ComponentId.Value, ref terminals);
                    // Only the first terminal is used, and its Z coordinate is dropped.
                    parallelCompInfo.TerminalPoint = new Autodesk.AutoCAD.Geometry.Point2d(terminals[0].X, terminals[0].Y);
                    if (visibility1.Equals("WithSource", StringComparison.InvariantCultureIgnoreCase))
                    {
                        distanceWithSourceList.Add(parallelCompInfo);
                    }
                    else
                    {
                        var distance = Utils.Instance.Dwg.GetDynamicProperty(HostApplicationServices.WorkingDatabase, (ObjectId)sldComp.ComponentId, "Distance").ToString();
                        var angle =
                            Utils.Instance.Dwg.GetDynamicProperty(HostApplicationServices.WorkingDatabase,  (ObjectId)sldComp.ComponentId, "Lookup1").ToString();
                        parallelCompInfo.Distance = Convert.ToDouble(distance);
                        parallelCompInfo.Angle = Convert.ToDouble(angle);
                        distanceWithoutSourceList.Add(parallelCompInfo);
                    }  
                }

                // For each reference source, this collects the other sources whose vector to the
                // reference terminal matches their stored offset. For example, with the reference
                // at (0,0) and another source at (5,0), the vector is (-5,0), the distance is 5
                // and the angle is π, giving 180 degrees; it matches if Distance is 5 and Lookup1
                // is 180. A reference with no match gets an empty list.
                foreach (var withDistance in distanceWithSourceList)
                {
                    var parallelList = new List<SourceBunch>();
                    foreach (var withoutDistance in distanceWithoutSourceList)
                    {
                        // A source counts as parallel only when the measured distance is within
                        // tolerance of its Distance property and the rounded angle in degrees equals its
                        // Lookup1 value. For example, a vector pointing straight up gives an angle
                        // of π/2, which rounds to 90.
                        var distBetweenPnt = withoutDistance.TerminalPoint.GetDistanceTo(withDistance.TerminalPoint);
                        var vector = withoutDistance.TerminalPoint.GetVectorTo(withDistance.TerminalPoint);
                        var angle = vector.Angle;
                        var degree = Math.Round((180 * angle) / Math.PI) % 360; // just under 2π rounds to 360, taken as 0

                        if (Math.Abs(distBetweenPnt - withoutDistance.Distance) < _tolerance && degree.Equals(withoutDistance.Angle))
                        {
                           parallelList.Add(withoutDistance.Bunch) ;
                        }
                    }
                    busbar.ParallelSourceBunchMapping.Add(withDistance.Bunch, parallelList);
                }

            }
        }
    }

    /// <summary>
    /// Contains Source Bunch parallel connection information
    /// </summary>
    public class ParallelComponentInfo
    {
        /// <summary>
        /// Gets or Sets SourceBunch
        /// </summary>
        public SourceBunch Bunch { get; set; }
        /// <summary>
        /// Gets or Sets Distance from the first incoming point of Busbar
        /// </summary>
        public double Distance { get; set; }
        /// <summary>
        /// Gets or Sets Angle with respect to the first incoming point of Busbar
        /// </summary>
        public double Angle { get; set; }
        /// <summary>
        /// Gets or Sets TerminalPoint of SourceBunch
        /// </summary>
        public Autodesk.AutoCAD.Geometry.Point2d TerminalPoint { get; set; }
    }
}
