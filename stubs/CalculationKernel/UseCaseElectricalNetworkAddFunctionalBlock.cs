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

    public class UseCaseElectricalNetworkAddFunctionalBlock : UseCase
    {
        public UseCaseElectricalNetworkAddFunctionalBlock(KernelController kc) : base(kc) { }
        public bool LaunchUseCase(FunctionalBlockTypeEnumeration type)
        {
            var block = type.ToString().EndsWith("SourceBlockType", StringComparison.Ordinal) ? new SourceBlock(type) : new FunctionalBlock(type);
            var network = Kc.CurrentProject.CurrentElectricalNetwork;
            foreach (var c in block.ElectricalComponents.Values)
            {
                network.ElectricalComponents.Add(c.Id, c);
                if (c.ElectricalComponent is ElectricalEquipment.Busbar)
                {
                    var board = new NetLVSwitchboard((ElectricalEquipment.Busbar)c.ElectricalComponent);
                    network.LVSwitchboardDictionary.Add(board.Id, board);
                }
            }
            network.FunctionalBlocks.Add(block);
            return true;
        }
    }
}
