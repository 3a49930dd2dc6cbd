/*
 * Works the same way for a plain NetBts component. When IsSolutionLocked parses to true, it fills
 * a new kernel BtsManualChoiceController with the stored Range, Designation and Constitution, then
 * gives it to the dispatching set use case with enc.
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
    class BtsManualChoiceController : ManualChoiceControllerBase
    {
        /// <summary>
        /// Ties this handler to the NetBts component type; the NetBtsDistribution handler runs the
        /// same steps.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration Key => ElectricalNetworkComponentTypeEnumeration.NetBts;

        internal override void Execute(KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.NetComponent bunchComp, CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetworkComponent enc)
        {
            var net = bunchComp as NetBts;

            // A false flag returns at once. Null or text other than True or False makes bool.Parse
            // throw.
            var isSolutionLocked = bool.Parse(net.IsSolutionLocked);
            if (!isSolutionLocked) return;

            var controller = new CustomerSoftware.Kernel.ElectricalManualChoiceController.BtsManualChoiceController(null, new List<BtsApplicationTypeOf>());
            // Each index is looked up in the controller's ValueList just before it is selected, so
            // later lookups happen after the earlier selections.
            int index = GetValueIndexFromValue(controller.Range.ValueList, net.Range);
            controller.Range.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Designation.ValueList, net.Designation);
            controller.Designation.SelectInValueList(index);

            index = GetValueIndexFromValue(controller.Constitution.ValueList, net.Constitution);
            controller.Constitution.SelectInValueList(index);

            // The use case is taken from the kernel controller by enum value and cast. It then
            // receives enc and the filled controller.
            var ucSet = (UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.DispatchingSetManualChoiceController);
            ucSet.LaunchUseCase(enc, controller, true);
        }
    }
}
