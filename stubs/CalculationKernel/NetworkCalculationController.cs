// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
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
                var ik = feeder != null ? feeder.Ik3max.Value / 1000 : 25;
                // The busbar current is found first, the incomers are sized on it, then the outgoing feeders are sized
                // again with the voltage drop of the incomer cable added to theirs.
                var firstPass = true;
                var ibBusbar = SizeDistribution(busbar, voltage, ik, 0, ed, new List<LocalizedMessage>(), ref firstPass);
                foreach (var source in feeders)
                {
                    ok &= SizeFeeder(source, ibBusbar / feeders.Count, voltage, ik, 0, ed.CablesMaxDeltaU.Value, messages, true);
                }
                var incomerDeltaU = feeders.SelectMany(f => f.ElectricalComponents.Keys).Where(NetworkComponentCalculationDictionary.ContainsKey)
                    .Select(id => NetworkComponentCalculationDictionary[id].CumulatedDeltaU).DefaultIfEmpty(0).Max();
                SizeDistribution(busbar, voltage, ik, incomerDeltaU, ed, messages, ref ok);
            }
            return ok;
        }

        private double SizeDistribution(FunctionalBlock busbar, double voltage, double ik, double upstreamDeltaU, ElectricalDistribution ed, List<LocalizedMessage> messages, ref bool ok)
        {
            var total = 0.0;
            foreach (var outgoing in busbar.DownstreamBlocks)
            {
                var nested = outgoing.DownstreamBlocks.FirstOrDefault(b => b.IsDistribution);
                double ib;
                if (nested != null)
                {
                    ib = SizeDistribution(nested, voltage, ik * 0.8, upstreamDeltaU, ed, messages, ref ok);
                }
                else
                {
                    var load = Component<Load>(outgoing);
                    ib = load == null ? 0 : LoadCurrent(load, voltage);
                }
                var maxDu = MaxDeltaU(Component<Load>(outgoing), ed);
                ok &= SizeFeeder(outgoing, ib, voltage, ik, upstreamDeltaU, maxDu, messages, false);
                total += ib;
            }
            var bar = Component<Busbar>(busbar);
            var ks = bar != null && bar.Ks.Value > 0 ? bar.Ks.Value : 1;
            var id = busbar.ElectricalComponents.Keys.First();
            NetworkComponentCalculationDictionary[id] = new ComponentCalculation { ComponentId = id, Name = busbar.ElectricalComponents[id].Name.Value, Ib = total * ks, Voltage = voltage, Ik = ik };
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
            if (motor != null && motor.Ir400V > 0) return motor.Ir400V * 400 / voltage * load.LoadsNumber.Value;
            var cos = load.CosPhiRated.Value > 0 ? load.CosPhiRated.Value : 1;
            var p = load.Pr.Value * Math.Max(load.LoadsNumber.Value, 1) * (load.Ku.Value > 0 ? load.Ku.Value : 1);
            var singlePhase = (load.Polarity.Value ?? string.Empty).StartsWith("1P", StringComparison.OrdinalIgnoreCase)
                || (load.Polarity.Value ?? string.Empty).StartsWith("P+N", StringComparison.OrdinalIgnoreCase);
            return singlePhase ? p / (voltage / Math.Sqrt(3) * cos) : p / (Math.Sqrt(3) * voltage * cos);
        }

        private bool SizeFeeder(FunctionalBlock block, double ib, double voltage, double ik, double upstreamDeltaU, double maxDeltaU, List<LocalizedMessage> messages, bool incomer)
        {
            var ok = true;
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
                NetworkComponentCalculationDictionary[protection.Id] = new ComponentCalculation { ComponentId = protection.Id, Name = protection.Name.Value, Ib = ib, In = rating, Voltage = voltage, Ik = ik, IsIncomer = incomer };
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
                    ComponentId = cableEnc.Id, Name = cableEnc.Name.Value, Ib = ib, In = rating, Csa = csa, Iz = iz, DeltaU = du, CumulatedDeltaU = upstreamDeltaU + du, Voltage = voltage, Ik = ik,
                    UpstreamProtectionId = protection != null ? protection.Id : Guid.Empty,
                };
            }
            return ok;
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
