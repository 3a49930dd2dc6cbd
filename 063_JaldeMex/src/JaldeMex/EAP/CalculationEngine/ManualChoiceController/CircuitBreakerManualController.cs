/*
 * Copies a locked NetCircuitBreaker solution onto kernel controllers in two independent parts: the
 * switchgear and the Rcd. Execute handles the switchgear part when IsSolutionLocked is true. It
 * gets a SwitchgearManualChoiceController from a create use case, selects seven stored fields, and
 * launches the dispatching set use case. It then always calls ExecuteRCD. ExecuteRCD checks its
 * own lock flag, fills an RcdManualChoiceController from its own create use case, and launches the
 * Rcd set use case. Both parts pass the same enc.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Linq;
using NetCircuitBreaker = JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker;

namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
    class CircuitBreakerManualController : ManualChoiceControllerBase
    {
        /// <summary>
        /// Ties this handler to the NetCircuitBreaker component type.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration Key => ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker;

        internal override void Execute(KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.NetComponent bunchComp, CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetworkComponent enc)
        {
            var net = bunchComp as NetCircuitBreaker;

            var isSolutionLocked = bool.Parse(net.IsSolutionLocked);
            // If the breaker flag is false, this block is skipped, but ExecuteRCD below still
            // runs. Null or unparseable text throws before that call is reached.
            if (isSolutionLocked)
            {
                // The controller is not constructed directly as in the BTS and cable handlers. It
                // comes from a create use case for enc, seeded with Initialization selection
                // lists.
                var ucCreateManualChoice = (UseCaseCreateManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.SwitchgearCreateManualChoiceController);
                ucCreateManualChoice.LaunchUseCase(enc, ManualChoiceControllerSelectionListsSourceEnumeration.Initialization);
                var controller = (SwitchgearManualChoiceController)ucCreateManualChoice.CreatedManualChoiceController;

                // StandardTypeOf is matched against its ValueList. The later fields are matched
                // against AllowedDisplayedValues, copied with ToList at each lookup, so each copy
                // is taken after the earlier selections have been made.
                int index = GetValueIndex(controller.StandardTypeOf.ValueList, net.Type);
                controller.StandardTypeOf.SelectInValueList(index);
                index = GetValueIndex(controller.Range.AllowedDisplayedValues.ToList(), net.Range);
                controller.Range.SelectInValueList(index);
                index = GetValueIndex(controller.BreakDeviceDesignation.AllowedDisplayedValues.ToList(), net.BreakerDesignation);
                controller.BreakDeviceDesignation.SelectInValueList(index);
                index = GetValueIndex(controller.Rating.AllowedDisplayedValues.ToList(), net.Rating);
                controller.Rating.SelectInValueList(index);
                // The field names differ between the two sides: Pole feeds PolesCount, Curve feeds
                // ProtectDeviceDesignation, and TripUnitRating feeds ProtectionRating.
                index = GetValueIndex(controller.PolesCount.AllowedDisplayedValues.ToList(), net.Pole);
                controller.PolesCount.SelectInValueList(index);
                index = GetValueIndex(controller.ProtectDeviceDesignation.AllowedDisplayedValues.ToList(), net.Curve);
                controller.ProtectDeviceDesignation.SelectInValueList(index);
                index = GetValueIndex(controller.ProtectionRating.AllowedDisplayedValues.ToList(), net.TripUnitRating);
                controller.ProtectionRating.SelectInValueList(index);

                var ucSet = (UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.DispatchingSetManualChoiceController);
                ucSet.LaunchUseCase(enc, controller, true);
            }

            // Called whether or not the breaker part was locked, so the Rcd settings are copied on
            // their own terms.
            ExecuteRCD(kc, bunchComp, enc);
        }

        /// <summary>
        /// Copies the Rcd part of the same NetCircuitBreaker. A null or empty IsRcdSolutionLocked
        /// returns before parsing, and False also returns; only a parsed true continues. Any other
        /// text makes bool.Parse throw.
        /// </summary>
        internal void ExecuteRCD(KernelController kc, JaldeMex.EAP.FunctionalBlockBuilder.NetComponent bunchComp, CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetworkComponent enc)
        {
            var net = bunchComp as NetCircuitBreaker;
            if (string.IsNullOrEmpty(net.IsRcdSolutionLocked)) return;

            var isSolutionLocked = bool.Parse(net.IsRcdSolutionLocked);
            if (!isSolutionLocked) return;

            // The Rcd controller comes from its own create use case, also seeded with
            // Initialization lists.
            var ucc = (UseCaseCreateManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.RCDCreateManualChoiceController);
            ucc.LaunchUseCase(enc, ManualChoiceControllerSelectionListsSourceEnumeration.Initialization);
            var controller = (RcdManualChoiceController)ucc.CreatedManualChoiceController;
            // Rcd fields use GetValueIndexFromValue against ValueList, not the GetValueIndex and
            // AllowedDisplayedValues pairing used for the switchgear fields.
            int index = GetValueIndexFromValue(controller.Implementation.ValueList, net.Implementation);
            controller.Implementation.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Class.ValueList, net.Class);
            controller.Class.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Designation.ValueList, net.RcdDesignation);
            controller.Designation.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Rating.ValueList, net.RcdRating);
            controller.Rating.SelectInValueList(index);

            index = GetValueIndexFromValue(controller.PolesCount.ValueList, net.PolesCount);
            controller.PolesCount.SelectInValueList(index);
            // Each mode is selected before its matching list: SensivityMode before Sensivities,
            // and TempoMode before Tempos.
            index = GetValueIndexFromValue(controller.SensivityMode.ValueList, net.SensivityMode);
            controller.SensivityMode.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Sensivities.ValueList, net.Sensivities);
            controller.Sensivities.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.TempoMode.ValueList, net.TempoMode);
            controller.TempoMode.SelectInValueList(index);
            index = GetValueIndexFromValue(controller.Tempos.ValueList, net.Tempos);
            controller.Tempos.SelectInValueList(index);

            // Uses the Rcd-specific set use case rather than the dispatching one used for the
            // breaker.
            var ucSet = (UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.RCDSetManualChoiceController);
            ucSet.LaunchUseCase(enc, controller, true);
        }
    }
}
