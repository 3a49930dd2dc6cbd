/*
 * Applies the locked equipment choices stored on a project switch to the kernel's manual choice
 * controllers for the matching network component. Execute parses the switch's IsSolutionLocked
 * text and, when it is true, obtains a switch manual choice controller from the equipment
 * database. It then selects each switch property by finding the device's stored value among that
 * property's allowed displayed values, and sets the filled controller back on the component.
 * ExecuteRCD runs afterwards whether or not the switch was locked, doing the same for the Rcd part
 * through separate Rcd use cases and raw value lists.
 */
using FunctionalBlockBuilder = JaldeMex.EAP.FunctionalBlockBuilder;
using KC = JaldeMex.CustomerSoftware.Kernel.Controller;
using ETopology = JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using EMController = JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using ElecEquipProps = JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using System;
using System.Linq;


/// <summary>
/// Contains classes for subscribing and executing manual choice for a particular Device type
/// </summary>
namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
	/// <summary>
	/// Class to subscribe and execute manual choice for Switch 
	/// </summary>
	internal class SwitchManualChoiceController : ManualChoiceControllerBase
	{
		/// <summary>
		/// Returns NetSwitch, the component type whose devices this controller applies choices for.
		/// </summary>
		public override FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration Key
		{
			get
			{
				return FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration.NetSwitch;
			}
		}

		/// <summary>
		/// Subscribe and execute manual choice for Switch
		/// </summary>
		/// <param name="kc">KernelController</param>
		/// <param name="bunchComp">BunchComponent</param>
		/// <param name="enc">ElectricalNetworkComponent</param>
		internal override void Execute(KC.KernelController kc, FunctionalBlockBuilder.NetComponent bunchComp, ETopology.ElectricalNetworkComponent enc)
		{
			// bunchComp must be a NetSwitch here, since the as cast gives null for any other type
			// and device is used right away without a check.
			FunctionalBlockBuilder.NetSwitch device = bunchComp as FunctionalBlockBuilder.NetSwitch;
			
			// bool.Parse accepts "True" or "False" in any letter case. Null throws
			// ArgumentNullException and other text throws FormatException. Unlike ExecuteRCD,
			// there is no empty check first, so IsSolutionLocked must always hold a parsable
			// value.
			bool SolutionLocked = bool.Parse(device.IsSolutionLocked);
			if (SolutionLocked)
			{
				// The create use case stores its result in CreatedManualChoiceController, so
				// LaunchUseCase must run before that property is read and cast to the switch
				// controller type.
				JaldeMex.CustomerSoftware.Kernel.Controller.UseCaseCreateManualChoiceController useCaseCreateManualChoiceController = (JaldeMex.CustomerSoftware.Kernel.Controller.UseCaseCreateManualChoiceController)kc.GetUseCase(KC.KernelUseCaseTypeEnumeration.CreateManualChoiceController);

				useCaseCreateManualChoiceController.LaunchUseCase(enc, KC.ManualChoiceControllerSelectionListsSourceEnumeration.EquipmentDataBase);
				EMController.SwitchManualChoiceController mcSwitch = (EMController.SwitchManualChoiceController)useCaseCreateManualChoiceController.CreatedManualChoiceController;

				// Each property follows the same two steps. GetValueIndex turns the device's
				// stored text into a position in the displayed list, and SelectInValueList picks
				// that position on the controller.
				int RangeValueListIndex = GetValueIndex(mcSwitch.Range.AllowedDisplayedValues.ToList(), device.Range);
				mcSwitch.Range.SelectInValueList(RangeValueListIndex);

				int DesignationValueListIndex = GetValueIndex(mcSwitch.Designation.AllowedDisplayedValues.ToList(), device.SwitchDesignation);
				mcSwitch.Designation.SelectInValueList(DesignationValueListIndex);

				int RatingValueListIndex = GetValueIndex(mcSwitch.Rating.AllowedDisplayedValues.ToList(), device.Rating);
				mcSwitch.Rating.SelectInValueList(RatingValueListIndex);

				int PolesCountValueListIndex = GetValueIndex(mcSwitch.InterruptedPolesCount.AllowedDisplayedValues.ToList(), device.Poles);
				mcSwitch.InterruptedPolesCount.SelectInValueList(PolesCountValueListIndex);

				int WithdrawableValueListIndex = GetValueIndex(mcSwitch.IsWithdrawable.AllowedDisplayedValues.ToList(), device.IsWithdrawable);
				mcSwitch.IsWithdrawable.SelectInValueList(WithdrawableValueListIndex);

				int HasRemoteOpeningValueListIndex = GetValueIndex(mcSwitch.HasRemoteOpening.AllowedDisplayedValues.ToList(), device.HasRemoteOpening);
				mcSwitch.HasRemoteOpening.SelectInValueList(HasRemoteOpeningValueListIndex);

				int IsBreakingVisibleValueListIndex = GetValueIndex(mcSwitch.IsBreakingVisible.AllowedDisplayedValues.ToList(), device.IsBreakingVisible);
				mcSwitch.IsBreakingVisible.SelectInValueList(IsBreakingVisibleValueListIndex);

				int HasMotorMechanismValueListIndex = GetValueIndex(mcSwitch.HasMotorMechanism.AllowedDisplayedValues.ToList(), device.HasMotorMechanism);
				mcSwitch.HasMotorMechanism.SelectInValueList(HasMotorMechanismValueListIndex);

				int IcmValueListIndex = GetValueIndex(mcSwitch.Icm.AllowedDisplayedValues.ToList(), device.Icm);
				mcSwitch.Icm.SelectInValueList(IcmValueListIndex);

				int IcwValueListIndex = GetValueIndex(mcSwitch.Icw.AllowedDisplayedValues.ToList(), device.Icw);
				mcSwitch.Icw.SelectInValueList(IcwValueListIndex);

				int IcwBreakingTimesValueListIndex = GetValueIndex(mcSwitch.IcwBreakingTime.AllowedDisplayedValues.ToList(), device.IcwBreakingTime);
				mcSwitch.IcwBreakingTime.SelectInValueList(IcwBreakingTimesValueListIndex);

				KC.ElecricalComponentUseCases.UseCaseSetManualChoiceController setManualChoiceController = (KC.ElecricalComponentUseCases.UseCaseSetManualChoiceController)kc.GetUseCase(KC.KernelUseCaseTypeEnumeration.SetManualChoiceController);
				// Called only after every property has been selected, so the component receives
				// the fully configured switch controller in a single call.
				setManualChoiceController.LaunchUseCase(enc, mcSwitch, true);
			}

			// execute Rcd actions allowed
			ExecuteRCD(kc, bunchComp, enc);
		}

		/// <summary>
		/// Repeats the locked-choice process for the Rcd part of the same switch, using the
		/// Rcd-specific create and set use cases.
		/// </summary>
		internal void ExecuteRCD(KC.KernelController kc, FunctionalBlockBuilder.NetComponent bunchComp, ETopology.ElectricalNetworkComponent enc)
		{
			FunctionalBlockBuilder.NetSwitch device = bunchComp as FunctionalBlockBuilder.NetSwitch;

			// A null or empty IsRcdSolutionLocked means no Rcd choice was recorded. Returning here
			// keeps bool.Parse from throwing on missing text.
			if (String.IsNullOrEmpty(device.IsRcdSolutionLocked)) return;

			bool rcdSolutionLocked = bool.Parse(device.IsRcdSolutionLocked);

			// If the Rcd solution is not locked, the kernel's own Rcd selection is left untouched.
			if (!rcdSolutionLocked) return;

			KC.UseCaseCreateManualChoiceController useCaseCreateManualChoiceController = (KC.UseCaseCreateManualChoiceController)kc.GetUseCase(KC.KernelUseCaseTypeEnumeration.RcdCreateManualChoiceController);

			useCaseCreateManualChoiceController.LaunchUseCase(enc, KC.ManualChoiceControllerSelectionListsSourceEnumeration.EquipmentDataBase);
			EMController.RcdManualChoiceController mcRcd = (EMController.RcdManualChoiceController)useCaseCreateManualChoiceController.CreatedManualChoiceController;

			// Unlike the switch part, the Rcd lookups use GetValueIndexFromValue against
			// ValueList. They match the device's stored values against raw list values rather than
			// displayed text.
			int implementVln = GetValueIndexFromValue(mcRcd.Implementation.ValueList, device.Implementation);
			mcRcd.Implementation.SelectInValueList(implementVln);

			int classValueListIndex = GetValueIndexFromValue(mcRcd.Class.ValueList, device.Class);
			mcRcd.Class.SelectInValueList(classValueListIndex);

			int designationValueListIndex = GetValueIndexFromValue(mcRcd.Designation.ValueList, device.RcdDesignation);
			mcRcd.Designation.SelectInValueList(designationValueListIndex);

			int RatingValueListIndex = GetValueIndexFromValue(mcRcd.Rating.ValueList, device.RcdRating);
			mcRcd.Rating.SelectInValueList(RatingValueListIndex);

			int PolesCountValueListIndex = GetValueIndexFromValue(mcRcd.PolesCount.ValueList, device.PolesCount);
			mcRcd.PolesCount.SelectInValueList(PolesCountValueListIndex);

			int sensValueListIndex = GetValueIndexFromValue(mcRcd.SensivityMode.ValueList, device.SensivityMode);
			mcRcd.SensivityMode.SelectInValueList(sensValueListIndex);

			int sensitivitiesValueListIndex = GetValueIndexFromValue(mcRcd.Sensivities.ValueList, device.Sensivities);
			mcRcd.Sensivities.SelectInValueList(sensitivitiesValueListIndex);

			int tempoValueListIndex = GetValueIndexFromValue(mcRcd.TempoMode.ValueList, device.TempoMode);
			mcRcd.TempoMode.SelectInValueList(tempoValueListIndex);

			int temposValueListIndex = GetValueIndexFromValue(mcRcd.Tempos.ValueList, device.Tempos);
			mcRcd.Tempos.SelectInValueList(temposValueListIndex);

			JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases.UseCaseSetManualChoiceController setManualChoiceController = (JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases.UseCaseSetManualChoiceController)kc.GetUseCase(KC.KernelUseCaseTypeEnumeration.RcdSetManualChoiceController);
			// Sets the filled Rcd controller on the same component through the Rcd set use case,
			// after all nine Rcd properties have been selected.
			setManualChoiceController.LaunchUseCase(enc, mcRcd, true);
		}
	}
}
