/*
 * Copies a locked NetCable solution onto a kernel CableManualChoiceController and passes it to the
 * kernel. After the IsSolutionLocked check, it selects the live conductor type and the conductor
 * constitution. It then selects core, cross-section area and number of conductors for the phase,
 * neutral and PE conductors in that order. The filled controller goes to the dispatching set use
 * case with enc.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
    class CableManualChoiceController : ManualChoiceControllerBase
    {
        /// <summary>
        /// Ties this handler to the NetCable component type.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration Key => ElectricalNetworkComponentTypeEnumeration.NetCable;

        internal override void Execute(KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.NetComponent bunchComp, CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetworkComponent enc)
        {
            var net = bunchComp as NetCable;

            // Only a parsed true continues. Null or text that is not True or False makes
            // bool.Parse throw.
            var isSolutionLocked = bool.Parse(net.IsSolutionLocked);
            if (!isSolutionLocked) return;

            // Built from a single null argument; unlike the BTS handlers, no application-type list
            // is passed.
            var controller = new CustomerSoftware.Kernel.ElectricalManualChoiceController.CableManualChoiceController(null);

            // This handler uses GetValueIndex, while the BTS handlers use GetValueIndexFromValue.
            int index = GetValueIndex(controller.LiveConductorType.ValueList, net.LiveConductorType);
            controller.LiveConductorType.SelectInValueList(index);

            index = GetValueIndex(controller.ConductorConstitution.ValueList, net.ConductorConstitution);
            controller.ConductorConstitution.SelectInValueList(index);

            // If the stored core text is present, it is written to Value before the index lookup.
            // If it is null or empty, Value keeps what the controller already held, and the lookup
            // still runs with the empty text.
            if (!string.IsNullOrEmpty(net.PhaseConductorCore))
                controller.PhaseConductorCore.Value = net.PhaseConductorCore;
            index = GetValueIndex(controller.PhaseConductorCore.ValueList, net.PhaseConductorCore);
            controller.PhaseConductorCore.SelectInValueList(index);

            // Cross-section area and conductor count are selected only after the core, so their
            // lookups happen after the core has been set.
            index = GetValueIndex(controller.PhaseConductorCrossSectionArea.ValueList, net.PhaseConductorCrossSectionArea);
            controller.PhaseConductorCrossSectionArea.SelectInValueList(index);

            index = GetValueIndex(controller.PhaseConductorNumberOf.ValueList, net.PhaseConductorNumberOf);
            controller.PhaseConductorNumberOf.SelectInValueList(index);

            // The neutral conductor follows the same steps as the phase conductor: optional core
            // Value, then core, cross-section and count.
            if (!string.IsNullOrEmpty(net.NeutralConductorCore))
                controller.NeutralConductorCore.Value = net.NeutralConductorCore;
            index = GetValueIndex(controller.NeutralConductorCore.ValueList, net.NeutralConductorCore);
            controller.NeutralConductorCore.SelectInValueList(index);

            index = GetValueIndex(controller.NeutralConductorCrossSectionArea.ValueList, net.NeutralConductorCrossSectionArea);
            controller.NeutralConductorCrossSectionArea.SelectInValueList(index);

            index = GetValueIndex(controller.NeutralConductorNumberOf.ValueList, net.NeutralConductorNumberOf);
            controller.NeutralConductorNumberOf.SelectInValueList(index);

            // The PE conductor repeats the pattern, using the PE fields of net.
            if (!string.IsNullOrEmpty(net.PEConductorCore))
                controller.PEConductorCore.Value = net.PEConductorCore;
            index = GetValueIndex(controller.PEConductorCore.ValueList, net.PEConductorCore);
            controller.PEConductorCore.SelectInValueList(index);

            index = GetValueIndex(controller.PEConductorCrossSectionArea.ValueList, net.PEConductorCrossSectionArea);
            controller.PEConductorCrossSectionArea.SelectInValueList(index);

            index = GetValueIndex(controller.PEConductorNumberOf.ValueList, net.PEConductorNumberOf);
            controller.PEConductorNumberOf.SelectInValueList(index);

            // Runs once, after all eleven fields have been selected.
            var ucSet = (UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.DispatchingSetManualChoiceController);
            ucSet.LaunchUseCase(enc, controller, true);
        }
    }
}
