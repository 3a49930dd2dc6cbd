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

    public class UseCaseCalculateNetwork : UseCase
    {
        public UseCaseCalculateNetwork(KernelController kc) : base(kc) { }
        public CalculationFunctionnalities Functionnalities { get; set; } = new CalculationFunctionnalities();
        public bool LaunchUseCase()
        {
            var project = Kc.CurrentProject;
            return project.NetworkCalculationController.Calculate(project.CurrentElectricalNetwork, Functionnalities, MessageCollectionReceivedDuringUseCaseExecution);
        }
    }
}
