/*
 * Backs the riser diagram dialog in two forms: one for a new diagram, with panels to pick and
 * symbol settings, and one for updating settings, built by the second constructor alone. Most
 * options are plain bound properties. The rest are computed from the selected direction or
 * schematic type, so the setters of those two raise change notices for the flags that depend on
 * them. The schematic item's Id is read as a TypeOfELVSchematic, which decides which device
 * options are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Electrical.RiserDiagram;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The riser diagram dialog: the main panels drawn, the drawing direction (role 1 up, 2 down,
    /// 3 right), the gaps in millimetres, the floor separation, and for an ELV diagram its kind and
    /// how devices are shown.
    /// </summary>
    public class RiserDiagramVM : WindowVM
    {
        /// <summary>
        /// Passed to every input field as its error text.
        /// </summary>
        private const string FormatError = "Invalid format";

        /// <summary>
        /// The dialog of a new diagram.
        /// </summary>
        public RiserDiagramVM(List<SimpleItemVM> panels, List<SimpleItemVM> schematicTypes, RDSymbolSelectionVM symbolSettings, Action<object> symbolSelectionClicked, bool isELV)
            : this(schematicTypes, isELV)
        {
            AllPanels = panels;
            SymbolSettings = symbolSettings;
            SymbolSelectionCommand = new RelayCommand(symbolSelectionClicked);
        }

        /// <summary>
        /// The settings of a diagram being updated: no panels to choose.
        /// </summary>
        public RiserDiagramVM(List<SimpleItemVM> schematicTypes, bool isELV)
        {
            // In this form SymbolSettings and SymbolSelectionCommand stay null and the panel list
            // is empty.
            isELVSystemDiagram = isELV;
            AllPanels = new List<SimpleItemVM>();
            ELVSchematicDiagramTypes = schematicTypes;
            AllDirectionOptions = new List<SimpleItemVM>
            {
                new SimpleItemVM("Up", 1L) { Role = 1 },
                new SimpleItemVM("Down", 2L) { Role = 2 },
                new SimpleItemVM("Right", 3L) { Role = 3 }
            };
            // Defaults are: direction Up, the first schematic type (or null when there is none),
            // gaps W1 1000, W2 2000, H1 1000, H2 500 and H3 500, and 10 devices per line.
            SelectedDirectionOption = AllDirectionOptions[0];
            SelectedSchematicType = schematicTypes.FirstOrDefault();
            // The text is copied once and is not kept in step with later selections.
            SelectedSchematicTypeText = SelectedSchematicType?.Text1;
            DistanceW1 = new InputFieldVM<float>(FormatError, 1000f);
            DistanceW2 = new InputFieldVM<float>(FormatError, 2000f);
            DistanceH1 = new InputFieldVM<float>(FormatError, 1000f);
            DistanceH2 = new InputFieldVM<float>(FormatError, 500f);
            DistanceH3 = new InputFieldVM<float>(FormatError, 500f);
            NumberOfDevicesPerLine = new InputFieldVM<int>(FormatError, 10);
        }

        public bool isELVSystemDiagram { get; }

        public List<SimpleItemVM> AllPanels { get; }

        /// <summary>
        /// The panels the user checked.
        /// </summary>
        public CRevSimpleItemContainerVM SelectedPanels => new CRevSimpleItemContainerVM(AllPanels.Where(p => p.IsSelected).ToList(), null);

        public RDSymbolSelectionVM SymbolSettings { get; }

        public RelayCommand SymbolSelectionCommand { get; }

        public List<SimpleItemVM> AllDirectionOptions { get; }

        public SimpleItemVM SelectedDirectionOption
        {
            get => PropertyValue(() => SelectedDirectionOption);
            set
            {
                SetPropertyValue(() => SelectedDirectionOption, value);
                // The visibility flag is computed from the direction, so it is notified here;
                // otherwise the view would keep the old value.
                OnPropertyChanged(nameof(IsMaintainBaseDirectionVisible));
            }
        }

        /// <summary>
        /// Keeping the base direction applies to drawing downwards only.
        /// </summary>
        public bool IsMaintainBaseDirectionVisible => SelectedDirectionOption?.Role == 2;

        /// <summary>
        /// Keeps its value while hidden, so a check set under Down stays set after switching to Up
        /// or Right.
        /// </summary>
        public bool MaintainBaseDirectionChecked
        {
            get => PropertyValue(() => MaintainBaseDirectionChecked);
            set => SetPropertyValue(() => MaintainBaseDirectionChecked, value);
        }

        public bool SeperatePanelsByFloor
        {
            get => PropertyValue(() => SeperatePanelsByFloor);
            set => SetPropertyValue(() => SeperatePanelsByFloor, value);
        }

        public bool DrawFloorLine
        {
            get => PropertyValue(() => DrawFloorLine);
            set => SetPropertyValue(() => DrawFloorLine, value);
        }

        public InputFieldVM<float> DistanceW1 { get; }

        public InputFieldVM<float> DistanceW2 { get; }

        public InputFieldVM<float> DistanceH1 { get; }

        public InputFieldVM<float> DistanceH2 { get; }

        public InputFieldVM<float> DistanceH3 { get; }

        public List<SimpleItemVM> ELVSchematicDiagramTypes { get; }

        public SimpleItemVM SelectedSchematicType
        {
            get => PropertyValue(() => SelectedSchematicType);
            set
            {
                SetPropertyValue(() => SelectedSchematicType, value);
                // All four flags derive from the schematic type and are refreshed together.
                OnPropertyChanged(nameof(isDevicesPerLineEnabled));
                OnPropertyChanged(nameof(isDevicesPerLineTextBoxEnabled));
                OnPropertyChanged(nameof(isShowNumberOfDevicesEnabled));
                OnPropertyChanged(nameof(IsEnableUpdatingDeviceGroups));
            }
        }

        public string SelectedSchematicTypeText
        {
            get => PropertyValue(() => SelectedSchematicTypeText);
            set => SetPropertyValue(() => SelectedSchematicTypeText, value);
        }

        /// <summary>
        /// With no schematic type the result is NotELVSchematic, which makes every device option
        /// below false; otherwise the item's Id is taken as the enum's numeric value.
        /// </summary>
        private TypeOfELVSchematic SchematicType => SelectedSchematicType == null ? TypeOfELVSchematic.NotELVSchematic : (TypeOfELVSchematic)SelectedSchematicType.Id;

        public bool DrawReturnWiresForCircuits
        {
            get => PropertyValue(() => DrawReturnWiresForCircuits);
            set => SetPropertyValue(() => DrawReturnWiresForCircuits, value);
        }

        /// <summary>
        /// Splitting circuits into lines applies where all devices are drawn.
        /// </summary>
        public bool isDevicesPerLineEnabled => SchematicType == TypeOfELVSchematic.PanelsAndDevices;

        public bool isDevicesPerLineChecked
        {
            get => PropertyValue(() => isDevicesPerLineChecked);
            set
            {
                SetPropertyValue(() => isDevicesPerLineChecked, value);
                // The text box needs both this check and the PanelsAndDevices type, so it is
                // notified from both setters.
                OnPropertyChanged(nameof(isDevicesPerLineTextBoxEnabled));
            }
        }

        public bool isDevicesPerLineTextBoxEnabled => isDevicesPerLineEnabled && isDevicesPerLineChecked;

        public InputFieldVM<int> NumberOfDevicesPerLine { get; }

        /// <summary>
        /// A count of similar devices is shown where one device stands for each object type.
        /// </summary>
        public bool isShowNumberOfDevicesEnabled => SchematicType == TypeOfELVSchematic.PanelsAndEachObjectType;

        public bool ShowNumberOfDevices
        {
            get => PropertyValue(() => ShowNumberOfDevices);
            set => SetPropertyValue(() => ShowNumberOfDevices, value);
        }

        /// <summary>
        /// The device groups are updated where one device stands for each object type.
        /// </summary>
        public bool IsEnableUpdatingDeviceGroups => SchematicType == TypeOfELVSchematic.PanelsAndEachObjectType;

        /// <summary>
        /// Keeps its value when the type changes; only the enabled flag follows the type.
        /// </summary>
        public bool IsUpdateDeviceGroups
        {
            get => PropertyValue(() => IsUpdateDeviceGroups);
            set => SetPropertyValue(() => IsUpdateDeviceGroups, value);
        }
    }
}
