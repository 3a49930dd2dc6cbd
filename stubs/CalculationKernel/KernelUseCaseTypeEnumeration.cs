// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    public enum KernelUseCaseTypeEnumeration
    {
        NewProject, SaveProject, ElectricalNetworkAddFunctionalBlock, ElectricalNetworkConnectComponent, CalculateNetwork, VerifySelectivity,
        ChangeNetworkSystemEarthingArrangement, CreateManualChoiceController, SwitchgearCreateManualChoiceController, SetManualChoiceController,
        DispatchingSetManualChoiceController, RcdCreateManualChoiceController, RcdSetManualChoiceController, CreateRcdManualChoiceControler, SetRcdManualChoiceControler,
        RCDCreateManualChoiceController, RCDSetManualChoiceController,
    }
}
