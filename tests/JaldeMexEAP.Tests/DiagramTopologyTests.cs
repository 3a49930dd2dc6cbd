/*
 * Builds single-line diagram components in memory and checks the topology code on them: the sort
 * order of terminals, the duplicate-terminal check, the stream trace from a busbar, the capacitor
 * check across two source busbars, and the load list of a source. The Link helper wires two
 * components through each one's Terminals dictionary, so every link can be followed from either
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using Xunit;

namespace JaldeMexEAP.Tests
{
    /// <summary>
    /// The diagram's topology as the plug-in builds it from the drawing's terminals: their order, the traces along
    /// the links and the checks on them, on components linked in memory as TopologyBuilder links them.
    /// </summary>
    public class DiagramTopologyTests
    {
        [Fact]
        public void TerminalsOfOneColumnLessThanOneUnitApartAreSortedByHeight()
        {
            // Both terminals are in the same column (X = 10), with heights 0.6 apart; they are
            // listed upper first, so the sort has to swap them.
            var upper = new ComponentInfo { Terminal = new TerminalInfo(1, new Point3d(10, 3.0, 0)) };
            var lower = new ComponentInfo { Terminal = new TerminalInfo(1, new Point3d(10, 2.4, 0)) };
            var terminals = new List<ComponentInfo> { upper, lower };

            // List.Sort with no comparer uses ComponentInfo's own comparison, and throws
            // InvalidOperationException if the type has none.
            terminals.Sort();

            Assert.Equal(new[] { lower, upper }, terminals);
        }

        [Fact]
        public void ThreeStackedTerminalsAtTheEndOfTheListAreADuplicate()
        {
            // One point at the origin, then the same point (5,5) three times at the end; the three
            // count as a single defect, not one per repeated pair.
            var terminals = new[] { new Point3d(0, 0, 0), new Point3d(5, 5, 0), new Point3d(5, 5, 0), new Point3d(5, 5, 0) }
                .Select(p => new ComponentInfo { Terminal = new TerminalInfo(1, p) }).ToList();

            var defects = new DuplicateTerminalsValidator(null).Validate(terminals);

            Assert.Single(defects);
        }

        [Fact]
        public void AnOpenBreakerOnOneBranchLeavesTheOtherBranchesTraced()
        {
            var busbar = new SLDBusbar(new NetBusbar());
            var open = new SLDCircuitBreaker(new NetCircuitBreaker { IsClosed = "No" });
            var load = new SLDLoad(new NetLoad());
            Link(busbar, 1, open, 1);
            Link(busbar, 3, load, 1);

            var traced = ((SldComponentTracer)busbar).TraceStream(new TraceParam(StreamTypeEnumeration.Both, false, false, null, true));

            // Assert.Equal compares the sequences in order: the busbar, then the load, with the
            // open breaker left out.
            Assert.Equal(new SLDComponent[] { busbar, load }, traced);
        }

        [Fact]
        public void ACapacitorOnEitherOfTwoCoupledSourceBusbarsIsNoDefect()
        {
            // Two switchboards fed each by its own source (each a root of the trace), tied by a breaker; the
            // capacitor bank hangs from the first.
            var first = new SLDBusbar(new NetBusbar { Handle = "1A" });
            var second = new SLDBusbar(new NetBusbar { Handle = "2B" });
            var tie = new SLDCircuitBreaker(new NetCircuitBreaker());
            var capacitor = new SLDCapacitor(new NetCapacitor { Handle = "3C" });
            // The tie joins the second busbar (at its terminal 1) and the first busbar (at its
            // terminal 2).
            Link(second, 1, tie, 1);
            Link(first, 1, tie, 2);
            Link(first, 3, capacitor, 1);
            // A fresh database, used only for two distinct ObjectIds to serve as Connections keys.
            var db = new Database(true, true);
            // Each busbar's NetComponent keys SldTracedResult with an empty list of traces; the
            // cast throws InvalidCastException if the component isn't a DistributionComponent.
            var topology = new SLDTopology
            {
                Networks = new List<DistributionBunch> { new BusbarDistributionBunch() },
                Connections = new Dictionary<ObjectId, SLDComponent> { { db.BlockTableId, first }, { db.NamedObjectsDictionaryId, second } },
                SldTracedResult = new Dictionary<DistributionComponent, List<List<SLDComponent>>>
                {
                    { (DistributionComponent)first.NetComponent, new List<List<SLDComponent>>() },
                    { (DistributionComponent)second.NetComponent, new List<List<SLDComponent>>() }
                }
            };

            var defects = new CapacitorBlockValidator(db).Validate(topology);

            Assert.Empty(defects);
        }

        [Fact]
        public void ASourceWhoseBreakerFeedsALoadWithNoSwitchboardBetweenHasThatLoad()
        {
            var source = new SLDLvNetworkFeeder(new NetLvNetworkFeeder());
            var breaker = new SLDCircuitBreaker(new NetCircuitBreaker());
            var load = new SLDLoad(new NetLoad());
            Link(source, 1, breaker, 1);
            Link(breaker, 2, load, 1);

            var loads = ((SLDCurrentPropagator)source).GetLoadList(new List<SLDComponent> { source }, null);

            Assert.Equal(new SLDComponent[] { load }, loads[source]);
        }

        private static void Link(SLDComponent a, int aTerminal, SLDComponent b, int bTerminal)
        {
            // Dictionary.Add throws ArgumentException on a terminal number that is already linked,
            // so each terminal of a component takes one link.
            a.Terminals.Add(aTerminal, b);
            b.Terminals.Add(bTerminal, a);
        }
    }
}
