/*
 * Copies a system earthing arrangement from a net-level component onto its matching electrical
 * component, choosing the handler by the net component's runtime type. The constructor fills a
 * dictionary with one handler per supported type, and Handle looks the type up, runs the handler
 * and turns its boolean into a result. Feeder, transformer and generator handlers also write the
 * arrangement, as a string, into the current network's electrical distribution item before
 * changing the component. The static method instead changes the arrangement for the whole network
 * through a kernel use case.
 */
using System;
using System.Collections.Generic;
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace EcodialCalculationEngine
{
    internal class EarthingSystemHandler
    {
        public EarthingSystemHandler()
        {
            _map.Add(typeof(NetLvNetworkFeeder), OnNetLvNetworkFeeder);
            _map.Add(typeof(NetPowerTransformer), OnNetPowerTransformer);
            _map.Add(typeof(NetCircuitBreaker), OnNetCircuitBreaker);
            _map.Add(typeof(NetFuseCombinationUnit), OnNetFuseCombinationUnit);
            _map.Add(typeof(NetSynchronousGenerator), OnNetSynchronousGenerator);
        }

        /// <summary>
        /// Keys are exact runtime types. Each handler returns the success flag of the component's
        /// property-change delegate.
        /// </summary>
        private readonly Dictionary<Type, Func<KernelController, ElectricalComponent, NetComponent, bool>> _map =
            new Dictionary<Type, Func<KernelController, ElectricalComponent, NetComponent, bool>>();

        /// <summary>
        /// Writes the distribution-level value before the component change, so the distribution
        /// item is updated even when that change returns false.
        /// </summary>
        private bool OnNetSynchronousGenerator(KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            ElectricalDistribution ed = kc.CurrentProject.CurrentElectricalNetwork.ElectricalDistributionSolutionItem;
            ed.SystemEarthingArrangement.Value = nc.SystemEarthingArrangement.ToString();
            return ec.SystemEarthingArrangement.ChangePropertyDelegateToCall(ec, ec.SystemEarthingArrangement,
                nc.SystemEarthingArrangement.ToString(), null);
        }

        /// <summary>
        /// The cast between the two enumerations matches members by underlying integer value, not
        /// by name, so a value with no kernel counterpart still passes through unchecked.
        /// </summary>
        internal static bool ChangeNetworkSystemEarthingArrangement(ref KernelController kc,
            JaldeMex.EAP.FunctionalBlockBuilder.SystemEarthingArrangementEnumeration bunchSea)
        {
            var ucChangeNetworkSea = (UseCaseChangeNetworkSystemEarthingArrangement)kc.GetUseCase(
                KernelUseCaseTypeEnumeration.ChangeNetworkSystemEarthingArrangement);

            JaldeMex.CustomerSoftware.Kernel.ElectricalResources.SystemEarthingArrangementEnumeration ea = (JaldeMex.CustomerSoftware.Kernel.ElectricalResources.SystemEarthingArrangementEnumeration)bunchSea;

            // The result is the use case's own success flag, returned unchanged.
            bool done = ucChangeNetworkSea.LaunchUseCase(ea);
            return done;
        }

        /// <summary>
        /// Fuse units and circuit breakers change only the component property and leave the
        /// distribution item untouched.
        /// </summary>
        private bool OnNetFuseCombinationUnit(KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            return ec.SystemEarthingArrangement.ChangePropertyDelegateToCall(ec, ec.SystemEarthingArrangement,
                nc.SystemEarthingArrangement.ToString(), null);
        }

        private bool OnNetCircuitBreaker(KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            return ec.SystemEarthingArrangement.ChangePropertyDelegateToCall(ec, ec.SystemEarthingArrangement,
                nc.SystemEarthingArrangement.ToString(), null);
        }

        private bool OnNetPowerTransformer(KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            ElectricalDistribution ed = kc.CurrentProject.CurrentElectricalNetwork.ElectricalDistributionSolutionItem;
            ed.SystemEarthingArrangement.Value = nc.SystemEarthingArrangement.ToString();
            return ec.SystemEarthingArrangement.ChangePropertyDelegateToCall(ec, ec.SystemEarthingArrangement,
                nc.SystemEarthingArrangement.ToString(), null);
        }

        private bool OnNetLvNetworkFeeder(KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            ElectricalDistribution ed = kc.CurrentProject.CurrentElectricalNetwork.ElectricalDistributionSolutionItem;
            ed.SystemEarthingArrangement.Value = nc.SystemEarthingArrangement.ToString();

            return ec.SystemEarthingArrangement.ChangePropertyDelegateToCall(ec, ec.SystemEarthingArrangement,
                nc.SystemEarthingArrangement.ToString(), null);
        }

        /// <summary>
        /// Outcomes: NotApplicable when no handler is registered, Success when the handler returns
        /// true, and Failed otherwise.
        /// </summary>
        public EarthingSystemHandlerResult Handle(ref KernelController kc, ElectricalComponent ec, NetComponent nc)
        {
            var res = EarthingSystemHandlerResult.NotApplicable;

            // GetType gives the exact type, so a subclass of a registered type finds no entry and
            // yields NotApplicable. A null nc throws here.
            if (_map.ContainsKey(nc.GetType()))
            {
                if (_map[nc.GetType()](kc, ec, nc))
                {
                    res = EarthingSystemHandlerResult.Success;
                }
                else
                {
                    res = EarthingSystemHandlerResult.Failed;
                }
            }

            return res;
        }
    }
}
