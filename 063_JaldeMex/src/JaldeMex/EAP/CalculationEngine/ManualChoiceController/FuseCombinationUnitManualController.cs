/*
 * Copies a locked fuse combination unit's stored choices onto the kernel's manual choice
 * controllers. When the fuse solution is locked, Execute asks the kernel for a create use case and
 * fills the resulting fuse controller by matching each stored string against that property's
 * allowed displayed values. It then hands the filled controller to the set use case. ExecuteRCD
 * repeats the same create, select and set sequence for the RCD controller, and Execute calls it
 * after the fuse part whether or not that part ran, with each part checking its own lock flag.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Linq;
using NetFuseCombinationUnit = JaldeMex.EAP.FunctionalBlockBuilder.NetFuseCombinationUnit;

namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
    internal class FuseCombinationUnitManualController : ManualChoiceControllerBase
    {
        /// <summary>
        /// Factory key for this controller: the component type whose manual choices it restores.
        /// </summary>
        public override ElectricalNetworkComponentTypeEnumeration Key
        {
            get { return ElectricalNetworkComponentTypeEnumeration.NetFuseCombinationUnit; }
        }

        internal override void Execute(KernelController kc, NetComponent bunchComp, ElectricalNetworkComponent enc)
        {
            // Fuse combination unit
            NetFuseCombinationUnit fuseCombinationUnit = bunchComp as NetFuseCombinationUnit;
            // bool.Parse accepts only "True" or "False" in any case, with surrounding whitespace
            // allowed; null or any other text throws.
            bool locked = bool.Parse(fuseCombinationUnit.IsSolutionLocked);
            if (locked)
            {
                var ucCreate = (UseCaseCreateManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.CreateManualChoiceController);
                // The created controller's selection lists come from the electrical solution
                // source, and this launch must happen before CreatedManualChoiceController is read
                // on the next line.
                ucCreate.LaunchUseCase(enc, ManualChoiceControllerSelectionListsSourceEnumeration.ElectricalSolution);

                // The cast assumes the create use case built a FuseManualChoiceController; any
                // other type throws InvalidCastException.
                var mc = (FuseManualChoiceController)ucCreate.CreatedManualChoiceController;
                // Each fuse property is selected on its own, one after another in this order, so
                // each index is taken from the list as it stands after the previous selection.
                int index = GetValueIndex(((ElectricalProperty)mc.HasFuseCarrier).AllowedDisplayedValues.ToList(), fuseCombinationUnit.HasFuseCarrier);
                // GetValueIndex matches case-insensitively and throws GenericException when the
                // stored value is absent from the list, so one unknown value stops the restore
                // before the set use case is launched.
                mc.HasFuseCarrier.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.HasNeutralFuse).AllowedDisplayedValues.ToList(), fuseCombinationUnit.HasNeutralFuse);
                mc.HasNeutralFuse.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseTechnology).AllowedDisplayedValues.ToList(), fuseCombinationUnit.Technology);
                mc.FuseTechnology.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseType).AllowedDisplayedValues.ToList(), fuseCombinationUnit.FuseTypeOf);
                mc.FuseType.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseSize).AllowedDisplayedValues.ToList(), fuseCombinationUnit.FuseSize);
                mc.FuseSize.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.PhaseRating).AllowedDisplayedValues.ToList(), fuseCombinationUnit.PhaseRating);
                mc.PhaseRating.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.NeutralRating).AllowedDisplayedValues.ToList(), fuseCombinationUnit.NeutralRating);
                mc.NeutralRating.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseCarrierRange).AllowedDisplayedValues.ToList(), fuseCombinationUnit.FuseCarrierRange);
                mc.FuseCarrierRange.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseCarrierDesignation).AllowedDisplayedValues.ToList(), fuseCombinationUnit.FuseCarrierDesignation);
                mc.FuseCarrierDesignation.SelectInValueList(index);

                index = GetValueIndex(((ElectricalProperty)mc.FuseCarrierPolarity).AllowedDisplayedValues.ToList(), fuseCombinationUnit.FuseCarrierPolarity);
                mc.FuseCarrierPolarity.SelectInValueList(index);

                var ucSet = (CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases.UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.SetManualChoiceController);
                // The set use case is reached only after all ten fuse properties have been
                // selected, and it receives enc together with the filled controller.
                ucSet.LaunchUseCase(enc, mc, true);
            }
            // RCD
            ExecuteRCD(kc, bunchComp, enc);
        }

        /// <summary>
        /// Restores the RCD choices of the same unit; it returns without action when
        /// IsRcdSolutionLocked is null, empty or parses to false, and otherwise uses the
        /// RCD-specific create and set use cases.
        /// </summary>
        internal void ExecuteRCD(KernelController kc, NetComponent bunchComp, ElectricalNetworkComponent enc)
        {
            NetFuseCombinationUnit fuseCombinationUnit = bunchComp as NetFuseCombinationUnit;

            // Fuse combination unit
            if (string.IsNullOrEmpty(fuseCombinationUnit.IsRcdSolutionLocked))
                return;

            // Past the empty check, a non-boolean string still makes bool.Parse throw
            // FormatException.
            bool locked = bool.Parse(fuseCombinationUnit.IsRcdSolutionLocked);
            if (!locked)
                return;

            var ucCreate = (UseCaseCreateManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.CreateRcdManualChoiceControler);
            ucCreate.LaunchUseCase(enc, ManualChoiceControllerSelectionListsSourceEnumeration.ElectricalSolution);

            // The cast assumes the RCD create use case built an RcdManualChoiceController.
            var mc = (RcdManualChoiceController)ucCreate.CreatedManualChoiceController;

            // RCD properties are matched against the values, not the keys, of each ValueList
            // dictionary by exact, case-sensitive comparison. A missing value yields the
            // dictionary's count, one past the last position, and that index goes to
            // SelectInValueList unchanged; for values "A","B" and stored "C" the index is 2.
            int index = GetValueIndexFromValue(mc.Implementation.ValueList, fuseCombinationUnit.Implementation);
            mc.Implementation.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.Class.ValueList, fuseCombinationUnit.Class);
            mc.Class.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.Designation.ValueList, fuseCombinationUnit.RcdDesignation);
            mc.Designation.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.Rating.ValueList, fuseCombinationUnit.RcdRating);
            mc.Rating.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.PolesCount.ValueList, fuseCombinationUnit.PolesCount);
            mc.PolesCount.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.SensivityMode.ValueList, fuseCombinationUnit.SensivityMode);
            mc.SensivityMode.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.Sensivities.ValueList, fuseCombinationUnit.Sensivities);
            mc.Sensivities.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.TempoMode.ValueList, fuseCombinationUnit.TempoMode);
            mc.TempoMode.SelectInValueList(index);

            index = GetValueIndexFromValue(mc.Tempos.ValueList, fuseCombinationUnit.Tempos);
            mc.Tempos.SelectInValueList(index);

            // Pairs with the RCD create use case above rather than the fuse one used in Execute.
            var ucSet = (CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases.UseCaseSetManualChoiceController)kc.GetUseCase(KernelUseCaseTypeEnumeration.SetRcdManualChoiceControler);
            // Each RCD property selects on its own value list, as in the fuse part.
            ucSet.LaunchUseCase(enc, mc, true);
        }
    }
}
