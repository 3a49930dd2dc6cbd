// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.Kernel.ExportNeutralFile
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using NF = JaldeMex.EAP.NeutralFileModel.XSD;

    /// <summary>
    /// Writes a calculated network as a neutral file (the exchange format of JaldeMexEAPNeutralFileModelXSD): each
    /// component with its terminals, the connections in series order down from the sources, one function per
    /// component with its calculated values, and the breakers and cables chosen as devices with their product packs.
    /// </summary>
    public class ExporterNeutralFile
    {
        private readonly ElectricalNetwork network;
        private readonly Data.ElectricalProject project;
        private readonly NetworkCalculationController calculation;

        public ExporterNeutralFile(ElectricalNetwork network, Data.ElectricalProject project, NetworkCalculationController calculation)
        {
            this.network = network; this.project = project; this.calculation = calculation;
        }

        public XDocument Build()
        {
            var doc = XDocument.Parse(ToNeutralFile().Serialize());
            doc.Declaration = new XDeclaration("1.0", "utf-8", null);
            return doc;
        }

        public void Export(string path) { Build().Save(path); }

        private NF.ElectricalProject ToNeutralFile()
        {
            var file = new NF.ElectricalProject { id = "P-" + network.Id, Description = new NF.ProjectDescription { Name = string.IsNullOrEmpty(project.Name) ? network.Name.DisplayedValue : project.Name } };
            foreach (var block in network.FunctionalBlocks)
            {
                var series = block.ElectricalComponents.Values.ToList();
                for (var i = 0; i < series.Count; i++)
                {
                    var c = series[i];
                    var component = new NF.ElectricalComponent { id = c.Id.ToString(), FunctionalName = c.Name.Value };
                    file.Network.Components.Component.Add(component);
                    if (i > 0 || !block.IsSource) component.Terminals.Terminal.Add(Terminal(c, component.id + "-in"));
                    if (i < series.Count - 1) Connect(file, component, c, series[i + 1], 0);
                    else for (var n = 0; n < block.DownstreamBlocks.Count; n++) Connect(file, component, c, block.DownstreamBlocks[n].ElectricalComponents.Values.First(), n);
                    var function = new NF.ElectricalFunction { id = "F-" + component.id };
                    function.Components.Add(component.id);
                    var polarity = Polarity(c.ElectricalComponent.Polarity.Value);
                    function.ExploitationModes.Properties.Add(Values(Calculated(c), polarity == NF.TerminalPolarity.ThreePhasesNeutral || polarity == NF.TerminalPolarity.TwoPhasesNeutral || polarity == NF.TerminalPolarity.OnePhaseNeutral));
                    file.Network.Functions.Function.Add(function);
                    Describe(file, component, function, c);
                }
            }
            return file;
        }

        /// <summary>An outgoing terminal of the component, connected to the incoming terminal of the next one.</summary>
        private void Connect(NF.ElectricalProject file, NF.ElectricalComponent component, ElectricalNetworkComponent c, ElectricalNetworkComponent next, int n)
        {
            var terminal = Terminal(c, component.id + "-out" + n);
            component.Terminals.Terminal.Add(terminal);
            file.Network.PowerConnections.Connection.Add(new NF.ElectricalComponentConnection { id = "X-" + terminal.id, EndpointA = terminal.id, EndpointB = next.Id + "-in" });
        }

        private NF.ElectricalComponentTerminal Terminal(ElectricalNetworkComponent c, string id)
        {
            var e = c.ElectricalComponent;
            var r = Calculated(c);
            NF.EarthingSystem earthing;
            var sea = string.IsNullOrEmpty(e.SystemEarthingArrangement.Value) ? network.ElectricalDistributionSolutionItem.SystemEarthingArrangement.Value : e.SystemEarthingArrangement.Value;
            Enum.TryParse((sea ?? "TNS").Replace("-", string.Empty), true, out earthing);
            return new NF.ElectricalComponentTerminal { id = id, Polarity = Polarity(e.Polarity.Value), Voltage = r != null ? r.Voltage : VoltageOf(c.Block), SystemEarthingManagement = earthing };
        }

        private static NF.TerminalPolarity Polarity(string polarity)
        {
            switch ((polarity ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant())
            {
                case "3P": return NF.TerminalPolarity.ThreePhases;
                case "2P": return NF.TerminalPolarity.TwoPhases;
                case "2P+N": return NF.TerminalPolarity.TwoPhasesNeutral;
                case "1P+N": case "P+N": return NF.TerminalPolarity.OnePhaseNeutral;
                default: return NF.TerminalPolarity.ThreePhasesNeutral;
            }
        }

        /// <summary>The voltage of the source that feeds the block.</summary>
        private static double VoltageOf(FunctionalBlock block)
        {
            while (block.UpstreamBlock != null) block = block.UpstreamBlock;
            var feeder = block.ElectricalComponents.Values.Select(c => c.ElectricalComponent).OfType<LVNetworkFeeder>().FirstOrDefault();
            return feeder != null ? feeder.Vr.Value : 400;
        }

        /// <summary>
        /// What the calculation found at the component. A load has no record of its own: it takes its block's last record
        /// (its cable's); another component without one its block's first record (no voltage drop).
        /// </summary>
        private ComponentCalculation Calculated(ElectricalNetworkComponent c)
        {
            if (calculation == null) return null;
            var records = calculation.NetworkComponentCalculationDictionary;
            ComponentCalculation r;
            if (records.TryGetValue(c.Id, out r)) return r;
            var own = c.Block.ElectricalComponents.Keys.Where(records.ContainsKey).Select(k => records[k]).ToList();
            if (own.Count == 0) return null;
            var isLoad = c.ElectricalComponent is Load;
            r = isLoad ? own.Last() : own.First();
            return new ComponentCalculation { ComponentId = c.Id, Ib = r.Ib, Voltage = r.Voltage, Ik = r.Ik, Ikmin = r.Ikmin, Ief = r.Ief, CumulatedDeltaU = isLoad ? r.CumulatedDeltaU : 0 };
        }

        /// <summary>The calculated values; with a neutral, each phase's drop to it (in %, the three-phase drop of a balanced circuit).</summary>
        private static NF.ExploitationModeProperties Values(ComponentCalculation r, bool neutral)
        {
            var v = new NF.ExploitationModeProperties();
            if (r == null) return v;
            v.CurrentDemand.ThreePhases = v.CurrentDemand.Phase1 = v.CurrentDemand.Phase2 = v.CurrentDemand.Phase3 = r.Ib;
            v.CurrentDemand.Phase1Specified = v.CurrentDemand.Phase2Specified = v.CurrentDemand.Phase3Specified = true;
            v.InnerVoltageDrop.ThreePhases = r.DeltaU;
            v.CumulatedVoltageDrop.ThreePhases = r.CumulatedDeltaU;
            if (neutral)
            {
                v.InnerVoltageDrop.Phase1Neutral = v.InnerVoltageDrop.Phase2Neutral = v.InnerVoltageDrop.Phase3Neutral = r.DeltaU;
                v.CumulatedVoltageDrop.Phase1Neutral = v.CumulatedVoltageDrop.Phase2Neutral = v.CumulatedVoltageDrop.Phase3Neutral = r.CumulatedDeltaU;
                v.InnerVoltageDrop.Phase1NeutralSpecified = v.InnerVoltageDrop.Phase2NeutralSpecified = v.InnerVoltageDrop.Phase3NeutralSpecified = true;
                v.CumulatedVoltageDrop.Phase1NeutralSpecified = v.CumulatedVoltageDrop.Phase2NeutralSpecified = v.CumulatedVoltageDrop.Phase3NeutralSpecified = true;
            }
            v.ShortCircuitCurrent.IK3Max = r.Ik * 1000;
            v.ShortCircuitCurrent.IK1Min = r.Ikmin * 1000;
            v.ShortCircuitCurrent.If = r.Ief * 1000;
            return v;
        }

        /// <summary>The component's part (source, cable, busbar, breaker or load), its function's type and its products.</summary>
        private void Describe(NF.ElectricalProject file, NF.ElectricalComponent component, NF.ElectricalFunction function, ElectricalNetworkComponent c)
        {
            var e = c.ElectricalComponent;
            var r = Calculated(c);
            if (e is LVNetworkFeeder || e is SynchronousGenerator)
            {
                component.LoadComponent = new NF.ElectricalComponentLoad();
                function.SourceFunction.Type = e is HVNetworkFeeder ? NF.ElectricalFunction_SourceType.MVsource
                    : e is SynchronousGenerator ? NF.ElectricalFunction_SourceType.Generator : NF.ElectricalFunction_SourceType.LVsource;
                function.SourceFunction.TypeSpecified = true;
            }
            else if (e is Busbar)
            {
                var incomer = c.Block.UpstreamBlock == null ? null : c.Block.UpstreamBlock.ElectricalComponents.Values.Select(Calculated).Where(x => x != null && x.In > 0).LastOrDefault();
                component.DistributionComponent = new NF.ElectricalComponentDistribution { Item = new NF.ElectricalComponent_Busbar { Rating = incomer != null ? incomer.In : 0 } };
            }
            else if (e is Load)
            {
                DescribeLoad(component, function, (Load)e, r);
            }
            else if (e.GetType() == typeof(Cable))
            {
                DescribeCable(file, component, c, (Cable)e, r);
            }
            else if (e is CircuitBreaker)
            {
                var chosen = c.CurrentSolution as CircuitBreakerSolution;
                component.SwitchComponent = new NF.ElectricalComponentSwitch { Item = new NF.ElectricalComponent_Switch { Rating = chosen != null ? chosen.Rating : 0 } };
                component.SwitchComponent.Properties.StandardTypeOf = ((CircuitBreaker)e).StandardTypeOf.Value;
                if (chosen != null) AddDevice(file, component, Breaker(chosen));
            }
        }

        private static void DescribeLoad(NF.ElectricalComponent component, NF.ElectricalFunction function, Load load, ComponentCalculation r)
        {
            var part = new NF.ElectricalComponentLoad();
            var cos = load.CosPhiRated.Value > 0 ? load.CosPhiRated.Value : 1;
            part.Properties.Sr = load.Pr.Value * Math.Max(load.LoadsNumber.Value, 1) * (load.Ku.Value > 0 ? load.Ku.Value : 1) / cos;
            part.Properties.Ir = r != null ? r.Ib : 0;
            var receiver = NF.ElectricalFunction_ReceiverType.Passive;
            if (load is AsynchronousMotor)
            {
                receiver = NF.ElectricalFunction_ReceiverType.Motor;
                part.Item = new NF.ElectricalComponent_Motor { Properties = new NF.ElectricalComponent_MotorProperties { RatedMechanicalPower = load.Pr.Value } };
            }
            else if (load is Lighting || load is Socket)
            {
                receiver = load is Lighting ? NF.ElectricalFunction_ReceiverType.Lighting : NF.ElectricalFunction_ReceiverType.Socket;
                part.Item = new NF.ElectricalComponent_PassiveLoad { Pr = load.Pr.Value };
            }
            component.LoadComponent = part;
            function.ReceiverFunction.Type = receiver;
            function.ReceiverFunction.TypeSpecified = true;
        }

        private static void DescribeCable(NF.ElectricalProject file, NF.ElectricalComponent component, ElectricalNetworkComponent c, Cable cable, ComponentCalculation r)
        {
            NF.ConductorCore_Elec core;
            Enum.TryParse(cable.PhaseConductorCore.Value, true, out core);
            var item = new NF.ElectricalComponent_Cable();
            item.Properties.Length = cable.Length.Value;
            item.Properties.InstallationMethod.InstallationMethodNumber = cable.MethodOfInstallation.InstallationMethodNumber.Value;
            item.Properties.InstallationMethod.ReferenceMethod = cable.MethodOfInstallation.ReferenceMethod.Value;
            component.TransmissionComponent = new NF.ElectricalComponentTransmission { Item = item };
            var properties = component.TransmissionComponent.Properties;
            properties.PhaseConductorCore = properties.NeutralConductorCore = properties.PEConductorCore = core;
            properties.PhaseConductorCoreSpecified = properties.NeutralConductorCoreSpecified = properties.PEConductorCoreSpecified = true;
            properties.DeltaUMax = cable.DeltaUMax.Value;
            properties.DeltaUMaxSpecified = true;
            if (r == null || r.Csa <= 0) return;

            // The stand-in sizes the phase section only; neutral, PE or PEN conductors are given the same section.
            var polarity = Polarity(cable.Polarity.Value);
            var phases = polarity == NF.TerminalPolarity.OnePhaseNeutral ? 1 : polarity == NF.TerminalPolarity.TwoPhases || polarity == NF.TerminalPolarity.TwoPhasesNeutral ? 2 : 3;
            var neutral = polarity == NF.TerminalPolarity.ThreePhasesNeutral || polarity == NF.TerminalPolarity.TwoPhasesNeutral || polarity == NF.TerminalPolarity.OnePhaseNeutral;
            var pen = string.Equals(cable.SystemEarthingArrangement.Value, "TNC", StringComparison.OrdinalIgnoreCase);
            var product = new NF.ProductPackProductCable();
            product.Cable.Insulation = string.Equals(cable.Insulation.Value, "XLPE", StringComparison.OrdinalIgnoreCase) ? NF.CableInsulation.PR : NF.CableInsulation.Pvc;
            product.Cable.Phase = Conductors(phases, r.Csa, core);
            product.Cable.Neutral = Conductors(neutral && !pen ? 1 : 0, r.Csa, core);
            product.Cable.PE = Conductors(pen ? 0 : 1, r.Csa, core);
            product.Cable.PEN = Conductors(pen ? 1 : 0, r.Csa, core);
            AddDevice(file, component, product);
        }

        private static NF.CableConductors Conductors(int count, double section, NF.ConductorCore_Elec core)
        {
            return new NF.CableConductors { ConductorCount = count, ConductorCrossSection = count > 0 ? section : 0, ConductorCore = (NF.ConductorCore)(int)core };
        }

        private static NF.ProductPackProductCircuitBreaker Breaker(CircuitBreakerSolution chosen)
        {
            var entry = Catalogue.Find(chosen.IBreakDesignation, chosen.Rating);
            var product = new NF.ProductPackProductCircuitBreaker();
            var cb = product.CircuitBreaker;
            cb.RangeDisplayName = entry != null ? entry.Range : string.Empty;
            cb.DesignationDisplayName = chosen.IBreakDesignation;
            cb.Rating = chosen.Rating;
            cb.BreakingCapacity = entry != null ? entry.BreakingCapacity * 1000 : 0;
            var poles = chosen.Poles ?? string.Empty;
            NF.SwitchedPoleCount switched;
            if (poles.Length >= 2 && Enum.TryParse("Item" + poles.Substring(0, 2), out switched)) cb.SwitchedPoleCount = switched;
            int protectedPoles;
            if (poles.Length >= 3 && int.TryParse(poles.Substring(2, 1), out protectedPoles)) cb.ProtectedPoleCount = protectedPoles;
            // No adjustable settings in the stand-in: long time at the rating, instantaneous at the range's multiple.
            cb.Settings.Ti = string.Empty;
            cb.Settings.Ild = chosen.Rating;
            cb.Settings.Iid = chosen.Rating * (entry != null ? entry.MagneticMultiple : 10);
            product.TripUnit.DesignationDisplayName = chosen.Protection;
            NF.TripUnitDesignation tripUnit;
            if (Enum.TryParse(chosen.Protection, out tripUnit)) product.TripUnit.Designation = tripUnit;
            return product;
        }

        /// <summary>The component as a device, with the pack of its chosen product.</summary>
        private static void AddDevice(NF.ElectricalProject file, NF.ElectricalComponent component, object product)
        {
            var device = new NF.Device { id = "D-" + component.id, FunctionalName = component.FunctionalName, ProductInstance = "I-" + component.id };
            device.Components.Add(component.id);
            file.Network.Devices.Device.Add(device);
            var pack = new NF.ProductPack { id = "K-" + component.id };
            pack.Instances.Instance.Add(new NF.EntityReference { id = device.ProductInstance });
            pack.Product.Items.Add(product);
            file.Products.ProductList1.Pack.Add(pack);
        }

        /// <summary>A component as XML: type, name, solution and every electrical property by key (the saved project's form).</summary>
        public static XElement ComponentElement(ElectricalNetworkComponent c)
        {
            var props = c.ElectricalComponent.GetType().GetProperties()
                .Where(p => typeof(ElectricalProperty).IsAssignableFrom(p.PropertyType))
                .Select(p => (ElectricalProperty)p.GetValue(c.ElectricalComponent, null))
                .Where(p => p != null);
            return new XElement("Component",
                new XAttribute("Id", c.Id), new XAttribute("Type", c.ElectricalNetworkComponentType), new XAttribute("Name", c.Name.Value ?? string.Empty),
                new XAttribute("Solution", c.CurrentSolution != null ? c.CurrentSolution.SolutionLabel ?? string.Empty : string.Empty),
                props.Select(p => new XElement("Property", new XAttribute("Key", p.Key), Convert(p.RawValue))));
        }

        private static string Convert(object o) { return System.Convert.ToString(o, CultureInfo.InvariantCulture) ?? string.Empty; }
    }
}
