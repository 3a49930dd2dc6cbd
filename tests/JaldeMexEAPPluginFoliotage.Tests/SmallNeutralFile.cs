/*
 * Builds a small calculated electrical network in memory and serializes it to XML, so tests get a
 * neutral file without reading one from disk. The network is a chain: S1's terminal t1 feeds B1's
 * t2 through connection c1, and B1's t3 feeds L1's t4 through c2. Each component gets one function
 * with current demand, cumulated voltage drop and short-circuit values. Callers may change the
 * project before it is written; InsertBeforeBusbar is meant for that step. It relies on the
 * component order and the connection order that Xml creates.
 */
using System;
using System.Collections.Generic;
using JaldeMex.EAP.NeutralFileModel.XSD;

namespace JaldeMexEAPPluginFoliotage.Tests
{
    /// <summary>A calculated neutral file: an LV source S1 feeding busbar B1, which feeds a 10 kVA load L1.</summary>
    internal static class SmallNeutralFile
    {
        /// <summary>
        /// Every terminal is 400 V and TN-S; connections refer to terminals only by these ids, so
        /// each id used here is distinct.
        /// </summary>
        private static ElectricalComponentTerminal Terminal(string id) =>
            new ElectricalComponentTerminal { id = id, Voltage = 400, SystemEarthingManagement = EarthingSystem.TNS };

        /// <summary>
        /// The function's id is "F-" plus the component id, and it has exactly one exploitation
        /// mode. The short-circuit minima are derived from ik3: for 25000, IK1Min is 12500 and If
        /// is about 8333.3; for 12000 they are 6000 and 4000.
        /// </summary>
        private static ElectricalFunction Function(string component, double deltaU, double ik3)
        {
            var function = new ElectricalFunction { id = "F-" + component };
            function.Components.Add(component);
            var values = new ExploitationModeProperties();
            // The chained assignment gives all three phases the same 14.4 A demand, which matches
            // the load's rated current.
            values.CurrentDemand.Phase1 = values.CurrentDemand.Phase2 = values.CurrentDemand.Phase3 = 14.4;
            values.CumulatedVoltageDrop.ThreePhases = deltaU;
            values.ShortCircuitCurrent.IK3Max = ik3;
            values.ShortCircuitCurrent.IK1Min = ik3 / 2;
            values.ShortCircuitCurrent.If = ik3 / 3;
            function.ExploitationModes.Properties.Add(values);
            return function;
        }

        /// <param name="change">Changes the file before it is written, as another project would have it.</param>
        public static string Xml(Action<ElectricalProject> change = null)
        {
            var project = new ElectricalProject { id = "P1", Description = new ProjectDescription { Name = "Tiny", Number = "B" } };
            Network network = project.Network;

            // S1 carries a load component, not a source component; it becomes the source only
            // through its function's SourceFunction type further down.
            var source = new ElectricalComponent { id = "S1", FunctionalName = "S1|1A", LoadComponent = new ElectricalComponentLoad() };
            source.Terminals.Terminal.Add(Terminal("t1"));
            var busbar = new ElectricalComponent { id = "B1", FunctionalName = "B1|2B", DistributionComponent = new ElectricalComponentDistribution { Item = new ElectricalComponent_Busbar { Rating = 160 } } };
            busbar.Terminals.Terminal.Add(Terminal("t2"));
            busbar.Terminals.Terminal.Add(Terminal("t3"));
            var load = new ElectricalComponent { id = "L1", FunctionalName = "L1|3C", LoadComponent = new ElectricalComponentLoad() };
            // 10000 VA on three phases at 400 V gives 10000 / (√3 × 400) ≈ 14.43 A, the Ir set
            // next.
            load.LoadComponent.Properties.Sr = 10000;
            load.LoadComponent.Properties.Ir = 14.43;
            load.Terminals.Terminal.Add(Terminal("t4"));
            // The order S1, B1, L1 matters, because InsertBeforeBusbar inserts at index 1, between
            // S1 and B1.
            network.Components.Component.AddRange(new[] { source, busbar, load });

            // c1 must stay the first connection, because InsertBeforeBusbar retargets
            // Connection[0].
            network.PowerConnections.Connection.Add(new ElectricalComponentConnection { id = "c1", EndpointA = "t1", EndpointB = "t2" });
            network.PowerConnections.Connection.Add(new ElectricalComponentConnection { id = "c2", EndpointA = "t3", EndpointB = "t4" });

            // Down the chain, the cumulated drop rises 0 → 0.5 → 1.25 and IK3Max falls 25000 →
            // 24000 → 12000, as a calculated file would show.
            ElectricalFunction feed = Function("S1", 0, 25000);
            feed.SourceFunction.Type = ElectricalFunction_SourceType.LVsource;
            // Under the XmlSerializer *Specified pattern, Type is written only while TypeSpecified
            // is true.
            feed.SourceFunction.TypeSpecified = true;
            network.Functions.Function.AddRange(new List<ElectricalFunction> { feed, Function("B1", 0.5, 24000), Function("L1", 1.25, 12000) });
            // The callback runs on the finished network just before serialization, so it can edit
            // or add anything.
            change?.Invoke(project);
            return project.Serialize();
        }

        /// <summary>Puts a device between S1 and B1: its component, wired in, its function and its chosen product.</summary>
        public static void InsertBeforeBusbar(ElectricalProject project, ElectricalComponent component, object product)
        {
            Network network = project.Network;
            // The new terminals are named "<id>-in" and "<id>-out"; the rewiring below refers to
            // them by these names.
            component.Terminals.Terminal.Add(Terminal(component.id + "-in"));
            component.Terminals.Terminal.Add(Terminal(component.id + "-out"));
            network.Components.Component.Insert(1, component);
            // Here S1 is rewired to the device. For a component "Q1", c1 becomes t1–Q1-in and the
            // new c-Q1 becomes Q1-out–t2, so B1 is now fed through Q1.
            network.PowerConnections.Connection[0].EndpointB = component.id + "-in";
            network.PowerConnections.Connection.Add(new ElectricalComponentConnection { id = "c-" + component.id, EndpointA = component.id + "-out", EndpointB = "t2" });
            // The inserted device gets the same values as B1 (0.5 and 24000), and its function is
            // appended after L1's.
            network.Functions.Function.Add(Function(component.id, 0.5, 24000));
            // The device points at product instance "I-<id>", and the pack below lists that same
            // id. That shared id ties the device to the product passed in.
            var device = new Device { id = "D-" + component.id, FunctionalName = component.FunctionalName, ProductInstance = "I-" + component.id };
            device.Components.Add(component.id);
            network.Devices.Device.Add(device);
            var pack = new ProductPack { id = "K-" + component.id };
            pack.Instances.Instance.Add(new EntityReference { id = device.ProductInstance });
            pack.Product.Items.Add(product);
            project.Products.ProductList1.Pack.Add(pack);
        }
    }
}
