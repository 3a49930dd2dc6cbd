// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using JaldeMex.CustomerSoftware.Kernel.Notifying;

    /// <summary>
    /// Stand-in sizing: load currents from power, busbar currents with their coefficient, breakers by rating and
    /// breaking capacity from the small catalogue, cables by current-carrying capacity and cumulated voltage drop.
    /// </summary>
    public class NetworkCalculationController
    {
        public Dictionary<Guid, ComponentCalculation> NetworkComponentCalculationDictionary { get; } = new Dictionary<Guid, ComponentCalculation>();

        public bool Calculate(ElectricalNetwork network, CalculationFunctionnalities functions, List<LocalizedMessage> messages)
        {
            NetworkComponentCalculationDictionary.Clear();
            var ok = true;
            var sources = network.FunctionalBlocks.Where(b => b.IsSource).ToList();
            if (functions.VerifyTopologyRules)
            {
                foreach (var b in network.FunctionalBlocks.Where(b => !b.IsSource && b.UpstreamBlock == null))
                {
                    messages.Add(new LocalizedMessage("Topology.Error.BlockNotSupplied", MessageCriticity.Error, MessageType.Network,
                        "A block is not supplied", b.ElectricalComponents.Keys.First()));
                    ok = false;
                }
            }
            var ed = network.ElectricalDistributionSolutionItem;
            foreach (var busbar in network.FunctionalBlocks.Where(b => b.IsDistribution && b.UpstreamBlock != null && b.UpstreamBlock.IsSource))
            {
                var feeders = sources.Where(s => s.DownstreamBlocks.Contains(busbar)).ToList();
                var feeder = Component<LVNetworkFeeder>(feeders[0]);
                var voltage = feeder != null ? feeder.Vr.Value : 400;
                // The busbar current is found first, the incomers are sized on it, then the outgoing feeders are sized
                // again with the voltage drop of the incomer cable added to theirs and fed through the incomers'
                // impedances (sources in parallel).
                var firstPass = true;
                var ibBusbar = SizeDistribution(busbar, voltage, Supply.Of(Component<LVNetworkFeeder>(feeders[0]), voltage), 0, ed, new List<LocalizedMessage>(), ref firstPass);
                Supply atBusbar = null;
                foreach (var source in feeders)
                {
                    Supply end, origin = Supply.Of(Component<LVNetworkFeeder>(source), voltage);
                    // The source's own record, at its origin.
                    var id = source.ElectricalComponents.Keys.First();
                    NetworkComponentCalculationDictionary[id] = new ComponentCalculation { ComponentId = id, Name = source.ElectricalComponents[id].Name.Value, Ib = ibBusbar / feeders.Count, Voltage = voltage };
                    origin.Record(NetworkComponentCalculationDictionary[id], voltage);
                    ok &= SizeFeeder(source, ibBusbar / feeders.Count, voltage, origin, 0, ed.CablesMaxDeltaU.Value, messages, true, out end);
                    atBusbar = atBusbar == null ? end : atBusbar.Parallel(end);
                }
                var incomerDeltaU = feeders.SelectMany(f => f.ElectricalComponents.Keys).Where(NetworkComponentCalculationDictionary.ContainsKey)
                    .Select(id => NetworkComponentCalculationDictionary[id].CumulatedDeltaU).DefaultIfEmpty(0).Max();
                SizeDistribution(busbar, voltage, atBusbar, incomerDeltaU, ed, messages, ref ok);
            }
            return ok;
        }

        private double SizeDistribution(FunctionalBlock busbar, double voltage, Supply supply, double upstreamDeltaU, ElectricalDistribution ed, List<LocalizedMessage> messages, ref bool ok)
        {
            var total = 0.0;
            foreach (var outgoing in busbar.DownstreamBlocks)
            {
                var nested = outgoing.DownstreamBlocks.FirstOrDefault(b => b.IsDistribution);
                double ib;
                Supply end;
                if (nested != null)
                {
                    // Its current first, then the board again behind the feeder that was sized on it.
                    var firstPass = true;
                    ib = SizeDistribution(nested, voltage, supply, upstreamDeltaU, ed, new List<LocalizedMessage>(), ref firstPass);
                    ok &= SizeFeeder(outgoing, ib, voltage, supply, upstreamDeltaU, ed.CablesMaxDeltaU.Value, messages, false, out end);
                    var feederDeltaU = outgoing.ElectricalComponents.Keys.Where(NetworkComponentCalculationDictionary.ContainsKey)
                        .Select(k => NetworkComponentCalculationDictionary[k].CumulatedDeltaU).DefaultIfEmpty(upstreamDeltaU).Max();
                    SizeDistribution(nested, voltage, end, feederDeltaU, ed, messages, ref ok);
                }
                else
                {
                    var load = Component<Load>(outgoing);
                    ib = load == null ? 0 : LoadCurrent(load, voltage);
                    ok &= SizeFeeder(outgoing, ib, voltage, supply, upstreamDeltaU, MaxDeltaU(load, ed), messages, false, out end);
                }
                total += ib;
            }
            var bar = Component<Busbar>(busbar);
            var ks = bar != null && bar.Ks.Value > 0 ? bar.Ks.Value : 1;
            var id = busbar.ElectricalComponents.Keys.First();
            NetworkComponentCalculationDictionary[id] = new ComponentCalculation { ComponentId = id, Name = busbar.ElectricalComponents[id].Name.Value, Ib = total * ks, Voltage = voltage, CumulatedDeltaU = upstreamDeltaU };
            supply.Record(NetworkComponentCalculationDictionary[id], voltage);
            return total * ks;
        }

        private static double MaxDeltaU(Load load, ElectricalDistribution ed)
        {
            if (load is Lighting) return ed.LightingsMaxDeltaU.Value;
            if (load is Socket) return ed.SockectsMaxDeltaU.Value;
            if (load is AsynchronousMotor) return ed.MotorsMaxDeltaU.Value;
            return load != null ? Math.Min(load.DeltaUMax.Value, ed.PassiveLoadsMaxDeltaU.Value) : ed.CablesMaxDeltaU.Value;
        }

        /// <summary>Ib = Ku · n · P / (√3 · U · cos φ) for three phases, Ku · n · P / (U/√3 · cos φ) for one phase and neutral (P in W, U in V).</summary>
        public static double LoadCurrent(Load load, double voltage)
        {
            var motor = load as AsynchronousMotor;
            if (motor != null) return motor.Rate(voltage);
            var cos = load.CosPhiRated.Value > 0 ? load.CosPhiRated.Value : 1;
            var p = load.Pr.Value * Math.Max(load.LoadsNumber.Value, 1) * (load.Ku.Value > 0 ? load.Ku.Value : 1);
            var singlePhase = (load.Polarity.Value ?? string.Empty).StartsWith("1P", StringComparison.OrdinalIgnoreCase)
                || (load.Polarity.Value ?? string.Empty).StartsWith("P+N", StringComparison.OrdinalIgnoreCase);
            return singlePhase ? p / (voltage / Math.Sqrt(3) * cos) : p / (Math.Sqrt(3) * voltage * cos);
        }

        /// <summary>Sizes the block's breaker and cable fed by supply; end is what feeds the block's far end.</summary>
        private bool SizeFeeder(FunctionalBlock block, double ib, double voltage, Supply supply, double upstreamDeltaU, double maxDeltaU, List<LocalizedMessage> messages, bool incomer, out Supply end)
        {
            var ok = true;
            end = supply;
            var ik = supply.Ik3(voltage);
            var protection = block.ElectricalComponents.Values.FirstOrDefault(c => c.ElectricalComponent is Switchgear);
            var cableEnc = block.ElectricalComponents.Values.FirstOrDefault(c => c.ElectricalComponent.GetType() == typeof(Cable));
            var rating = ib;
            if (protection != null && protection is NetCircuitBreaker && !protection.HasNoProtection)
            {
                var cb = (CircuitBreaker)protection.ElectricalComponent;
                protection.SizingResult.SolutionList.Clear();
                var usage = cb.StandardTypeOf.Value;
                var poles = PolesOf(cb.Polarity.Value);
                var fits = Catalogue.ByUsage(usage).Where(b => b.Rating >= ib && b.BreakingCapacity >= ik)
                    .OrderBy(b => b.Rating).ThenBy(b => b.BreakingCapacity).ToList();
                foreach (var b in fits)
                    foreach (var prot in b.Protections)
                        protection.SizingResult.SolutionList.Add(new CircuitBreakerSolution
                        {
                            SolutionLabel = b.Label(prot), IBreakDesignation = b.Designation, Protection = prot, Rating = b.Rating,
                            Poles = b.Poles.Contains(poles) ? poles : b.Poles.Last(), StandardTypeOf = b.Usage, BddBreakerId = b.Id,
                        });
                if (!protection.IsSolutionLocked) protection.CurrentSolution = protection.SizingResult.SolutionList.FirstOrDefault();
                var chosen = protection.CurrentSolution as CircuitBreakerSolution;
                if (chosen == null)
                {
                    messages.Add(new LocalizedMessage("Sizing.CircuitBreaker.Error.NoSolution", MessageCriticity.Error, MessageType.Network,
                        string.Format("No circuit breaker for {0:0.#} A and {1:0.#} kA", ib, ik), protection.Id));
                    ok = false;
                }
                else
                {
                    rating = chosen.Rating;
                    if (chosen.Rating < ib)
                    {
                        messages.Add(new LocalizedMessage("Sizing.CircuitBreaker.Error.RatingTooLow", MessageCriticity.Error, MessageType.Network,
                            string.Format("The chosen rating {0} A is below the design current {1:0.#} A", chosen.Rating, ib), protection.Id));
                        ok = false;
                    }
                    if (chosen.Protection == "EL")
                        messages.Add(new LocalizedMessage("Sizing.CircuitBreaker.Information.CircuitBreakerHasAdjustableSettings", MessageCriticity.Information, MessageType.Network,
                            "The circuit breaker has adjustable settings", protection.Id));
                }
                NetworkComponentCalculationDictionary[protection.Id] = new ComponentCalculation { ComponentId = protection.Id, Name = protection.Name.Value, Ib = ib, In = rating, Voltage = voltage, IsIncomer = incomer };
                supply.Record(NetworkComponentCalculationDictionary[protection.Id], voltage);
            }
            if (cableEnc != null)
            {
                var cable = (Cable)cableEnc.ElectricalComponent;
                var core = cable.PhaseConductorCore.Value;
                var length = cable.Length.Value;
                var cos = 0.8;
                var load = Component<Load>(block);
                if (load != null && load.CosPhiRated.Value > 0) cos = load.CosPhiRated.Value;
                double csa = 0, iz = 0, du = 0;
                foreach (var s in Catalogue.Sections)
                {
                    iz = Catalogue.Ampacity(s, core, cable.Insulation.Value) * (cable.KUser.Value > 0 ? cable.KUser.Value : 1);
                    du = Math.Sqrt(3) * ib * (Catalogue.Resistivity(core) * length / s * cos + 0.00008 * length * Math.Sin(Math.Acos(cos))) / voltage * 100;
                    csa = s;
                    if (iz >= rating && upstreamDeltaU + du <= maxDeltaU) break;
                }
                if (iz < rating)
                {
                    messages.Add(new LocalizedMessage("Sizing.Cable.Error.NoSection", MessageCriticity.Error, MessageType.Network,
                        string.Format("No cable section carries {0:0.#} A", rating), cableEnc.Id));
                    ok = false;
                }
                else if (upstreamDeltaU + du > maxDeltaU)
                {
                    messages.Add(new LocalizedMessage("Sizing.Cable.Warning.VoltageDrop", MessageCriticity.Warning, MessageType.Network,
                        string.Format("Voltage drop {0:0.##} % is above {1} %", upstreamDeltaU + du, maxDeltaU), cableEnc.Id));
                }
                cableEnc.CurrentSolution = new CableSolution { SolutionLabel = string.Format("{0} mm² {1}", csa, core) };
                NetworkComponentCalculationDictionary[cableEnc.Id] = new ComponentCalculation
                {
                    ComponentId = cableEnc.Id, Name = cableEnc.Name.Value, Ib = ib, In = rating, Csa = csa, Iz = iz, DeltaU = du, CumulatedDeltaU = upstreamDeltaU + du, Voltage = voltage,
                    UpstreamProtectionId = protection != null ? protection.Id : Guid.Empty,
                };
                // The short-circuit currents at the cable's end.
                end = supply.Through(length, csa, core);
                end.Record(NetworkComponentCalculationDictionary[cableEnc.Id], voltage);
            }
            return ok;
        }

        /// <summary>
        /// What feeds a point of the network: the phase impedance up to the source (conductors at 20 °C) and the
        /// impedance of the phase-neutral fault loop (conductors at operating temperature), in ohms.
        /// </summary>
        internal class Supply
        {
            private Complex phase, loop;

            /// <summary>
            /// The source's impedance from its short-circuit currents: Zs = U / (√3 · Ik3max), reactive with R = 0.1 X,
            /// and its loop from Ik1min = 0.95 · U0 / Zloop where given.
            /// </summary>
            public static Supply Of(LVNetworkFeeder feeder, double voltage)
            {
                var ik3 = feeder != null && feeder.Ik3max.Value > 0 ? feeder.Ik3max.Value : 25000;
                var x = voltage / (Math.Sqrt(3) * ik3) / Math.Sqrt(1.01);
                var zs = new Complex(0.1 * x, x);
                var zl = feeder != null && feeder.Ik1min.Value > 0 ? Complex.FromPolarCoordinates(0.95 * voltage / Math.Sqrt(3) / feeder.Ik1min.Value, zs.Phase) : zs;
                return new Supply { phase = zs, loop = zl };
            }

            /// <summary>
            /// Behind a cable of the length (m) and section (mm²): the phase adds ρ20 · L / S (ρ20 the operating
            /// resistivity / 1.25) and 0.08 mΩ/m of reactance; the loop a phase and a neutral conductor at operating resistivity.
            /// </summary>
            public Supply Through(double length, double section, string core)
            {
                var rho = Catalogue.Resistivity(core);
                var x = 0.00008 * length;
                return new Supply { phase = phase + new Complex(rho / 1.25 * length / section, x), loop = loop + 2 * new Complex(rho * length / section, x) };
            }

            /// <summary>Two supplies feeding one point side by side: 1 / Z = 1 / Z1 + 1 / Z2.</summary>
            public Supply Parallel(Supply other)
            {
                return new Supply { phase = 1 / (1 / phase + 1 / other.phase), loop = 1 / (1 / loop + 1 / other.loop) };
            }

            /// <summary>Maximum three-phase short-circuit current, kA: U / (√3 · |Z|).</summary>
            public double Ik3(double voltage) { return voltage / (Math.Sqrt(3) * phase.Magnitude) / 1000; }

            /// <summary>
            /// Writes the point's currents, kA: Ik3max, and the minimum phase-neutral one 0.95 · U0 / |Zloop|; the PE
            /// conductor has the phase section, so the earth-fault loop is the neutral's.
            /// </summary>
            public void Record(ComponentCalculation r, double voltage)
            {
                r.Ik = Ik3(voltage);
                r.Ikmin = r.Ief = 0.95 * voltage / Math.Sqrt(3) / loop.Magnitude / 1000;
            }
        }

        private static string PolesOf(string polarity)
        {
            switch ((polarity ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant())
            {
                case "1P+N": case "P+N": return "2P2d";
                case "3P": return "3P3d";
                default: return "4P4d";
            }
        }

        private static T Component<T>(FunctionalBlock block) where T : ElectricalComponent
        {
            return block.ElectricalComponents.Values.Select(c => c.ElectricalComponent).OfType<T>().FirstOrDefault();
        }
    }
}
