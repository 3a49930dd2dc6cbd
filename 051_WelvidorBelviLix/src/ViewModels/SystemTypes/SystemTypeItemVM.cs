/*
 * Holds one MEP system type's editable values for the system type manager and tracks whether the
 * user changed them. The constructor reads the values from the Revit type and points each dropdown
 * view at the type's current choice. It then records every value as its original. The HasXChanged
 * methods compare against those originals, and CheckEdited folds them into IsEdited. Dropdown
 * comparisons are by reference, so the lists passed in must hold the very items the views were
 * built over; the manager does this by sharing one list per kind across all items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A system type in the system type manager: the values the user may change, the values it
    /// was read with (HasXChanged compares them), and whether it is new (a copy of SystemType to be
    /// made), edited or to be deleted.
    /// </summary>
    public class SystemTypeItemVM : SimpleItemVM
    {
        private readonly string originalName;
        private readonly string originalAbbreviation;
        private readonly SystemTypeClassification originalClassification;
        private readonly System.Windows.Media.Color? originalColor;
        /// <summary>
        /// The dropdowns' current items at construction are kept as objects, so the HasXChanged
        /// checks compare them by reference with != rather than by value.
        /// </summary>
        private readonly object originalCalculationMode, originalFluid, originalTemperature, originalWeight, originalPattern, originalMaterial;

        public SystemTypeItemVM(MEPSystemType systemType, List<SimpleItemVM> calculationModes, List<SimpleItemVM> fluids, List<SimpleItemVM> temperatures,
            List<SimpleItemVM> weights, List<SimpleItemVM> patterns, List<SimpleItemVM> materials, bool isNew)
            : base(systemType.Name, systemType.Id.Value)
        {
            SystemType = systemType;
            IsNew = isNew;
            // The name is wrapped in an InputFieldVM given a localized invalid-format message and
            // the type's name as its starting Value, which originalName records below.
            Name = new InputFieldVM<string>(CRevString.localStr(60554, "Invalid format"), systemType.Name);
            Abbreviation = systemType.Abbreviation;
            Classification = ReadClassification(systemType);
            // A colour override counts only when LineColor is present and valid; otherwise Color
            // stays null, so originalColor is null too.
            IsColorOverride = systemType.LineColor != null && systemType.LineColor.IsValid;
            if (IsColorOverride)
                Color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(systemType.LineColor.Red, systemType.LineColor.Green, systemType.LineColor.Blue));
            // CalculationModeList is never moved, so it starts on its list's first item, as a new
            // ListCollectionView does. A null fluid or temperature list leaves that view null,
            // which the matching Has checks treat as unchanged.
            CalculationModeList = new ListCollectionView(calculationModes);
            FluidList = fluids == null ? null : new ListCollectionView(fluids);
            TemperatureList = temperatures == null ? null : new ListCollectionView(temperatures);
            WeightList = new ListCollectionView(weights);
            PatternList = new ListCollectionView(patterns);
            MaterialList = new ListCollectionView(materials);
            // The weight, pattern and material views are moved to the item whose Id equals the
            // type's line weight, line pattern id or material id; with no match, FirstOrDefault
            // passes null.
            WeightList.MoveCurrentTo(weights.FirstOrDefault(w => w.Id == systemType.LineWeight));
            PatternList.MoveCurrentTo(patterns.FirstOrDefault(p => p.Id == systemType.LinePatternId.Value));
            MaterialList.MoveCurrentTo(materials.FirstOrDefault(m => m.Id == systemType.MaterialId.Value));
            // The originals are read only after all views are positioned, so they hold the
            // starting selections rather than the views' first items.
            originalName = Name.Value;
            originalAbbreviation = Abbreviation;
            originalClassification = Classification;
            originalColor = Color?.Color;
            originalCalculationMode = CalculationModeList.CurrentItem;
            originalFluid = FluidList?.CurrentItem;
            originalTemperature = TemperatureList?.CurrentItem;
            originalWeight = WeightList.CurrentItem;
            originalPattern = PatternList.CurrentItem;
            originalMaterial = MaterialList.CurrentItem;
            // A new type starts edited, and CheckEdited keeps it so because IsNew leads its
            // condition.
            IsEdited = isNew;
        }

        public MEPSystemType SystemType { get; }

        public bool IsNew { get; }

        public bool IsEdited
        {
            get => PropertyValue(() => IsEdited);
            private set => SetPropertyValue(() => IsEdited, value);
        }

        public bool IsDeleted
        {
            get => PropertyValue(() => IsDeleted);
            set => SetPropertyValue(() => IsDeleted, value);
        }

        public InputFieldVM<string> Name { get; }

        public string Abbreviation
        {
            get => PropertyValue(() => Abbreviation);
            set => SetPropertyValue(() => Abbreviation, value);
        }

        public SystemTypeClassification Classification
        {
            get => PropertyValue(() => Classification);
            set => SetPropertyValue(() => Classification, value);
        }

        public bool IsColorOverride
        {
            get => PropertyValue(() => IsColorOverride);
            set => SetPropertyValue(() => IsColorOverride, value);
        }

        public SolidColorBrush Color
        {
            get => PropertyValue(() => Color);
            set => SetPropertyValue(() => Color, value);
        }

        public ListCollectionView CalculationModeList { get; }

        public ListCollectionView FluidList { get; }

        public ListCollectionView TemperatureList { get; }

        public ListCollectionView WeightList { get; }

        public ListCollectionView PatternList { get; }

        public ListCollectionView MaterialList { get; }

        public bool IsPipingSystem() => SystemType is PipingSystemType;

        public bool HasNameChanged() => Name.Value != originalName;

        public bool HasAbbreviationChanged() => Abbreviation != originalAbbreviation;

        public bool HasClassificationChanged() => !Classification.SameAs(originalClassification);

        /// <summary>
        /// Compares only the brush's colour value; a null brush before and after counts as
        /// unchanged.
        /// </summary>
        public bool HasColorChanged() => Color?.Color != originalColor;

        public bool HasCalculationModeChanged() => CalculationModeList.CurrentItem != originalCalculationMode;

        /// <summary>
        /// With no fluid list this is always false.
        /// </summary>
        public bool HasFluidChanged() => FluidList != null && FluidList.CurrentItem != originalFluid;

        public bool HasTemperatureChanged() => TemperatureList != null && TemperatureList.CurrentItem != originalTemperature;

        public bool HasWeightChanged() => WeightList.CurrentItem != originalWeight;

        public bool HasPatternChanged() => PatternList.CurrentItem != originalPattern;

        public bool HasMaterialChanged() => MaterialList.CurrentItem != originalMaterial;

        /// <summary>
        /// Marks the type edited when one of its values differs from the value it was read with.
        /// </summary>
        public void CheckEdited()
        {
            // The check stops at the first true test, so for a new type none of the comparisons
            // run.
            IsEdited = IsNew || HasNameChanged() || HasAbbreviationChanged() || HasClassificationChanged() || HasColorChanged()
                || HasCalculationModeChanged() || HasFluidChanged() || HasTemperatureChanged() || HasWeightChanged()
                || HasPatternChanged() || HasMaterialChanged();
        }

        /// <summary>
        /// Builds a classification from five parameters read as strings. value is reset to empty
        /// before each read so every read starts from the same input, and a field whose read
        /// returns false is left at its default.
        /// </summary>
        private static SystemTypeClassification ReadClassification(MEPSystemType systemType)
        {
            var result = new SystemTypeClassification();
            string value = string.Empty;
            if (systemType.tryGetValue(CParamDefs.MCclassification, ref value)) result.Classification = value;
            value = string.Empty;
            if (systemType.tryGetValue(CParamDefs.MCclass, ref value)) result.Class = value;
            value = string.Empty;
            if (systemType.tryGetValue(CParamDefs.MCtype, ref value)) result.Type = value;
            value = string.Empty;
            if (systemType.tryGetValue(CParamDefs.MCtypeCode, ref value)) result.Code = value;
            value = string.Empty;
            if (systemType.tryGetValue(CParamDefs.MCtypeAbbr, ref value)) result.Abbreviation = value;
            return result;
        }
    }
}
