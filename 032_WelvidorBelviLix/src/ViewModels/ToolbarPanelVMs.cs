/*
 * View models for toolbar edit panels and product option panes. Each concrete edit panel only
 * forwards its tooltips to the domestic water group panel base and names its view template.
 * CRevProductOptionsVM maps an option kind to a template name, applies defaults and raises a
 * static Calculated event shared by every instance. CRevToolbarPanelVM routes a single button
 * command to caller-set callbacks, parsing the command parameter as an integer button id.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevSchematicDeviceGroupEditPanelVM : CRevDomesticWaterDeviceGroupEditPanelVM
    {
        public CRevSchematicDeviceGroupEditPanelVM(string addDeviceTooltip, string addDevicesTooltip, 
            string addDevicesBySpaceTooltip, string removeDeviceTooltip, string removeAllDevicesTooltip)
            : base(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, removeDeviceTooltip, 
                   removeAllDevicesTooltip)
        { }

        public override string OptionTemplateName() { return "SchematicDeviceGroupEditPanel"; }
    }

    public class CRevSchematicSymbolGroupEditPanelVM : CRevDomesticWaterDeviceGroupEditPanelVM
    {
        public CRevSchematicSymbolGroupEditPanelVM(string addDeviceTooltip, string addDevicesTooltip,
            string addDevicesBySpaceTooltip, string removeDeviceTooltip, string removeAllDevicesTooltip)
             : base(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, removeDeviceTooltip,
                  removeAllDevicesTooltip)
        { }

        public override string OptionTemplateName() { return "SchematicSymbolGroupEditPanel"; }
    }

    public class CRevVAVZoneEditPanelVM : CRevDomesticWaterDeviceGroupEditPanelVM
    {
        /// <summary>
        /// Unlike the schematic panels, this also forwards an add-by-space label, an add-by-branch
        /// tooltip and two true flags to a longer base constructor.
        /// </summary>
        public CRevVAVZoneEditPanelVM(string addDeviceTooltip, string addDevicesTooltip, string addDevicesBySpaceTooltip, string addBySpaceLabel, string removeDeviceTooltip, string removeAllDevicesTooltip, string addByBranchToolTip)
            : base(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, addBySpaceLabel, removeDeviceTooltip, removeAllDevicesTooltip, addByBranchToolTip, true, true)
        {
        }

        public override string OptionTemplateName() { return "VAVZoneEditPanel"; }
    }

    public class CRevProductOptionsVM : VMBase
    {
        public CRevProductOptionsVM(ProductOptions optionType) { Init(optionType); }

        /// <summary>
        /// Static, so one subscription receives events from every options view model; the sender
        /// identifies the instance, and handlers stay referenced until removed.
        /// </summary>
        public static event EventHandler Calculated;

        public bool HostSelectionAllowed
        {
            get { return PropertyValue(() => HostSelectionAllowed); }
            set { SetPropertyValue(() => HostSelectionAllowed, value); }
        }

        public bool IsEmpty
        {
            get { return PropertyValue(() => IsEmpty); }
            set { SetPropertyValue(() => IsEmpty, value); }
        }

        public bool IsInitialized
        {
            get { return PropertyValue(() => IsInitialized); }
            set { SetPropertyValue(() => IsInitialized, value); }
        }

        public bool LevelBased
        {
            get { return PropertyValue(() => LevelBased); }
            set { SetPropertyValue(() => LevelBased, value); }
        }

        public bool ThirdPartyActive
        {
            get { return PropertyValue(() => ThirdPartyActive); }
            private set { SetPropertyValue(() => ThirdPartyActive, value); }
        }

        public ICommand GetSpaceParameterCommand
        {
            get { return PropertyValue(() => GetSpaceParameterCommand); }
            set { SetPropertyValue(() => GetSpaceParameterCommand, value); }
        }

        public ICommand OptionalCommand
        {
            get { return PropertyValue(() => OptionalCommand); }
            set { SetPropertyValue(() => OptionalCommand, value); }
        }

        public ProductOptions OptionsType { get; private set; }

        public string TemplateName
        {
            get { return PropertyValue(() => TemplateName); }
            set { SetPropertyValue(() => TemplateName, value); }
        }

        /// <summary>
        /// The base version ignores item and only raises Calculated, with this instance as sender.
        /// </summary>
        public virtual void DoCalculations(Object item)
        {
            if (Calculated != null)
                Calculated(this, EventArgs.Empty);
        }

        public virtual void Refresh() { }
        public virtual void InitValuesAfterProductChange(double dp) { }

        /// <summary>
        /// Restores level-based placement, and enables host selection only for electrical, radiator
        /// and water radiator options.
        /// </summary>
        public void ResetToDefaults()
        {
            LevelBased = true;
            HostSelectionAllowed = false;
            if (OptionsType == ProductOptions.ElectricalOptions || OptionsType == ProductOptions.RadiatorOptions || OptionsType == ProductOptions.WaterRadiatorOptions)
                HostSelectionAllowed = true;
        }

        /// <summary>
        /// Records the third-party state and marks the options as empty whatever the flag is; the
        /// check only skips setting a value that is already true.
        /// </summary>
        public virtual void InitThirdParty(bool thirdPartyActive)
        {
            ThirdPartyActive = thirdPartyActive;
            if (!IsEmpty)
                IsEmpty = true;
        }

        /// <summary>
        /// Both radiator kinds share one template and NoOptions yields an empty name. Any other
        /// value throws, so constructing with an unlisted option kind fails.
        /// </summary>
        private static string OptionTemplateName(ProductOptions opt)
        {
            switch (opt)
            {
                case ProductOptions.NoOptions:
                    return string.Empty;
                case ProductOptions.RadiatorOptions:
                    return "RadiatorOptions";
                case ProductOptions.WaterRadiatorOptions:
                    return "RadiatorOptions";
                case ProductOptions.PipeDeviceOptions:
                    return "PipeDeviceOptions";
                case ProductOptions.ElectricalOptions:
                    return "ElectricalOptions";
                default:
                    throw new InvalidOperationException(string.Format("Unsupported option: {0}", opt.ToString()));
            }
        }

        private void Init(ProductOptions optionType)
        {
            // OptionsType is set before ResetToDefaults, which reads it to decide whether host
            // selection is allowed.
            IsEmpty = optionType == ProductOptions.NoOptions;
            OptionsType = optionType;
            TemplateName = OptionTemplateName(optionType);
            ResetToDefaults();
        }
    }

    public abstract class CRevToolbarPanelVM : VMBase
    {
        public abstract string OptionTemplateName();

        public Action<int> ButtonClicked { get; set; }
        public RelayCommand ButtonCommand { get; set; }

        public System.Func<int, bool> IsButtonEnabled { get; set; }

        /// <summary>
        /// Recomputed from the subclass override on every read rather than stored.
        /// </summary>
        public string TemplateName { get { return OptionTemplateName(); } }

        public bool IsVisible
        {
            get { return PropertyValue(() => IsVisible); }
            set { SetPropertyValue(() => IsVisible, value); }
        }

        public bool IsEnabled
        {
            get { return PropertyValue(() => IsEnabled); }
            set { SetPropertyValue(() => IsEnabled, value); }
        }

        public bool isFreePlacementButtonAllowed
        {
            get { return PropertyValue(() => isFreePlacementButtonAllowed); }
            set { SetPropertyValue(() => isFreePlacementButtonAllowed, value); }
        }

        /// <summary>
        /// Panels start visible and enabled. The command callbacks read ButtonClicked and
        /// IsButtonEnabled at call time, so those can be assigned after construction.
        /// </summary>
        protected CRevToolbarPanelVM()
        {
            IsEnabled = true;
            IsVisible = true;
            ButtonCommand = new RelayCommand(ExecuteButtonCommand, CanButtonCommandExecute);
        }

        /// <summary>
        /// The parameter's text must parse as an int, so "3" invokes ButtonClicked(3); a null or
        /// non-numeric parameter, or no callback, does nothing.
        /// </summary>
        private void ExecuteButtonCommand( object param )
        {
            int val = 0;
            if (ButtonClicked != null && int.TryParse(param?.ToString(), out val))
                ButtonClicked(val);
        }

        /// <summary>
        /// Enabled by default. Only when a predicate is set and the parameter parses, for example
        /// "2", does IsButtonEnabled(2) decide.
        /// </summary>
        private bool CanButtonCommandExecute( object param )
        {
            int val = 0;
            return (IsButtonEnabled == null || !int.TryParse(param?.ToString(), out val)) ? true : IsButtonEnabled(val);
        }
    }
}
