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

    /// <summary>Creates the manual-choice controller that fits the component, with its selection lists filled from the catalogue.</summary>
    public class UseCaseCreateManualChoiceController : UseCase
    {
        private readonly KernelUseCaseTypeEnumeration type;
        public UseCaseCreateManualChoiceController(KernelController kc, KernelUseCaseTypeEnumeration type) : base(kc) { this.type = type; }
        public ManualChoiceController CreatedManualChoiceController { get; private set; }
        public bool LaunchUseCase(ElectricalNetworkComponent enc, ManualChoiceControllerSelectionListsSourceEnumeration source)
        {
            if (type == KernelUseCaseTypeEnumeration.RcdCreateManualChoiceController || type == KernelUseCaseTypeEnumeration.CreateRcdManualChoiceControler
                || type == KernelUseCaseTypeEnumeration.RCDCreateManualChoiceController)
                CreatedManualChoiceController = new RcdManualChoiceController(enc, 400, RcdLocation.RcdMain, SwitchgearStandardTypeOf.Industrial);
            else if (enc.ElectricalComponent is ElectricalEquipment.CircuitBreaker)
                CreatedManualChoiceController = new SwitchgearManualChoiceController(enc, SwitchgearStandardTypeOf.Industrial, 400);
            else if (enc.ElectricalComponent is ElectricalEquipment.FuseCombinationUnit)
                CreatedManualChoiceController = new FuseManualChoiceController(enc, 400);
            else if (enc.ElectricalComponent is ElectricalEquipment.Switch)
                CreatedManualChoiceController = new SwitchManualChoiceController(enc);
            else
                CreatedManualChoiceController = new CableManualChoiceController(enc);
            return true;
        }
    }
}
