// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.FunctionalBlocks;
    using JaldeMex.CustomerSoftware.Kernel.Notifying;

    public class UseCaseElectricalNetworkConnectComponents : UseCase
    {
        public UseCaseElectricalNetworkConnectComponents(KernelController kc) : base(kc) { }
        public bool LaunchUseCase(FunctionalBlock from, TerminalType fromTerminal, FunctionalBlock to, TerminalType toTerminal)
        {
            // A source feeds a busbar from its output; a busbar feeds the input of an outgoing block.
            if (fromTerminal == TerminalType.TerminalBusbarO1) { to.UpstreamBlock = from; from.DownstreamBlocks.Add(to); }
            else { from.DownstreamBlocks.Add(to); to.UpstreamBlock = to.UpstreamBlock ?? from; }
            return true;
        }
    }
}
