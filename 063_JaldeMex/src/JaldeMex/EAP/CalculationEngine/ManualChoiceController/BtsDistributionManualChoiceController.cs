/*
 * Copies a locked NetBtsDistribution solution onto a new kernel BTS manual-choice controller and
 * passes it to the kernel. Execute exits unless the component's IsSolutionLocked text parses to
 * true. Otherwise it builds a BtsManualChoiceController, selects the stored Range, Designation and
 * Constitution in that order, and launches the dispatching set use case for enc.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;

namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
    class BtsDistributionManualChoiceController : ManualChoiceControllerBase
    {
        /// <summary>
        /// Ties this handler to the NetBtsDistribution component type.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration Key => ElectricalNetworkComponentTypeEnumeration.NetBtsDistribution;

        internal override void Execute(KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.NetComponent bunchComp, CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetworkComponent enc)
        {
            var net = bunchComp as NetBtsDistribution;

            // bool.Parse accepts only True or False in any letter case; null or any other text
            // throws an exception.
            var isSolutionLocked = bool.Parse(net.IsSolutionLocked);
            if (!isSolutionLocked) return;

            // The controller gets a null first argument and an empty BtsApplicationTypeOf list,
            // and its three lists are filled from net below.
            var controller = new CustomerSoftware.Kernel.ElectricalManualChoiceController.BtsManualChoiceController(null, new List<BtsApplicationTypeOf>());
            int index = GetValueIndexFromValue(controller.Range.ValueList, net.Range);
            controller.Range.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Designation.ValueList, net.Designation);
            controller.Designation.SelectInValueList(index);

            index = GetValueIndexFromValue(controller.Constitution.ValueList, net.Constitution);
            controller.Constitution.SelectInValueList(index);

            var ucSet = (UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.DispatchingSetManualChoiceController);
            ucSet.LaunchUseCase(enc, controller, true);
        }
    }
}
