// BelviLix element and calculation layer (Welvidor.BelviLix): the settings of the curve drawing tools: the type, size, system and junction the next curves are drawn with.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The settings a curve drawing tool starts with. A curve of the categories selected beforehand is the reference: its
    /// type, size, system, insulation, codes and offset are taken. Else the first type of the category is taken and the
    /// user gives the size; the tool bar changes size, level and offset while drawing.
    /// </summary>
    public class CRevCurveDrawingBase
    {
        private readonly UIApplication uiApplication;
        private readonly List<BuiltInCategory> categories;

        protected CRevCurveDrawingBase(UIApplication uiApplication, List<BuiltInCategory> categories)
        {
            this.uiApplication = uiApplication;
            this.categories = categories;
        }

        public static CRevCurveDrawingBase create(UIApplication uiApplication, List<BuiltInCategory> categories) => new CRevCurveDrawingBase(uiApplication, categories);

        /// <summary>Whether flexible ducts and pipes may be the reference and their types be drawn.</summary>
        public bool isIncludeFlexCurves { get; set; } = true;

        /// <summary>Whether offsets may be given as absolute heights; the offsets here are from the reference level.</summary>
        public bool isAbsoluteHeightLevelsAllowed { get; set; }

        private Document document => uiApplication.ActiveUIDocument.Document;

        /// <summary>The settings for the routing tool and the reference curve (null when none was selected); null when the user cancels or the category has no type.</summary>
        public CRevCurveDialogData runRoutingTool(out CRevCurveElement referenceCurve)
        {
            referenceCurve = uiApplication.ActiveUIDocument.Selection.GetElementIds().Select(id => document.GetElement(id)).OfType<MEPCurve>()
                .Where(c => Allowed(c.Category?.Id.Value) && (isIncludeFlexCurves || !IsFlex(c.GetTypeId())))
                .Select(c => new CRevCurveElement(c)).FirstOrDefault();

            var curveType = referenceCurve?.curveType.curveType ?? new FilteredElementCollector(document).OfClass(typeof(MEPCurveType)).Cast<MEPCurveType>()
                .Where(t => Allowed((long)new CRevCurveType(t).category) && (isIncludeFlexCurves || !IsFlex(t.Id))).OrderBy(t => t.Name).FirstOrDefault();
            if (curveType == null)
                return null;

            var type = new CRevCurveType(curveType);
            bool electrical = type.category == BuiltInCategory.OST_CableTray || type.category == BuiltInCategory.OST_Conduit;
            CRevCurveDialogData data = electrical ? new CRevElectricalCurveDialogData(document) : new CRevPvCurveDialogData(document);
            data.selectedCurveType = type;
            data.selectedSize = referenceCurve != null ? SizeMM(referenceCurve) : AskSize(curveType);
            if (data.selectedSize == null)
                return null;
            data.selectedJunctionType = curveType.RoutingPreferenceManager?.PreferredJunctionType ?? PreferredJunctionType.Tee;
            data.selectedBranchType = type.activeFittingType(RoutingPreferenceRuleGroupType.Junctions);
            data.selectedSystemType = document.GetElement(referenceCurve?.mepCurve?.MEPSystem?.GetTypeId() ?? ElementId.InvalidElementId) as MEPSystemType
                ?? new FilteredElementCollector(document).OfClass(typeof(MEPSystemType)).Cast<MEPSystemType>().FirstOrDefault(s => SystemFits(s, type.category));
            data.selectedOffset = referenceCurve == null ? 0 : OffsetMM(referenceCurve);
            data.continueDrawing = true;

            if (data is CRevPvCurveDialogData pipeData && referenceCurve != null)
            {
                pipeData.selectedInsulation = referenceCurve.iSerie ?? string.Empty;
                pipeData.selectedStatusCode = referenceCurve.objectStatus;
                pipeData.selectedStatusCodeDescription = referenceCurve.objectStatusDescription;
                string code = string.Empty;
                if (referenceCurve.Parameters.tryGetValue(CSharedParamId.PIPING_BELVILIX_INSTALLATION_CODE, ref code)) pipeData.selectedInstallationCode = code ?? string.Empty;
            }
            if (data is CRevElectricalCurveDialogData electricalData && referenceCurve != null)
            {
                electricalData.selectedStatusCode = referenceCurve.objectStatus;
                electricalData.selectedStatusCodeDescription = referenceCurve.objectStatusDescription;
                string code = string.Empty;
                if (referenceCurve.Parameters.tryGetValue(CSharedParamId.EElectricalSystemsCode, ref code) && !string.IsNullOrEmpty(code))
                {
                    electricalData.selectedSystemCode = code;
                    electricalData.systemClassificationValues[CSharedParamId.EElectricalSystemsCode.ToString()] = code;
                }
            }
            if (type.category == BuiltInCategory.OST_CableTray)
            {
                // The bend radius the type's multiplier gives the tray's width; the routing tool draws with it.
                double multiplier = curveType.get_Parameter(ReferenceValues.FittingData.FabricationPartDuctFittingBendRadiusMultiplierId)?.AsDouble() ?? 1;
                CRevReferenceLevelData.s_bendRadiusOfCableTray = multiplier * data.selectedSize.Width;
            }
            return data;
        }

        private bool Allowed(long? category) => category.HasValue && categories.Any(c => (long)c == category.Value);

        private bool IsFlex(ElementId typeId)
        {
            var t = document.GetElement(typeId);
            return t is Autodesk.Revit.DB.Mechanical.FlexDuctType || t is Autodesk.Revit.DB.Plumbing.FlexPipeType;
        }

        /// <summary>Ducts are drawn in a mechanical system type, pipes in a piping one; cable trays and conduits in none.</summary>
        private static bool SystemFits(MEPSystemType systemType, BuiltInCategory category)
            => category == BuiltInCategory.OST_DuctCurves || category == BuiltInCategory.OST_FlexDuctCurves ? systemType is Autodesk.Revit.DB.Mechanical.MechanicalSystemType
             : category == BuiltInCategory.OST_PipeCurves || category == BuiltInCategory.OST_FlexPipeCurves ? systemType is Autodesk.Revit.DB.Plumbing.PipingSystemType
             : false;

        private static DimensionData SizeMM(CRevCurveElement curve)
            => curve.isRound() ? new DimensionData(curve.diameter_mm) : new DimensionData(curve.width_mm, curve.height_mm) { Shape = curve.Shape };

        /// <summary>The offset of the curve's middle from its reference level, in mm.</summary>
        private double OffsetMM(CRevCurveElement curve)
        {
            var middle = (curve.startPoint + curve.endPoint) / 2;
            double levelElevation = (document.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(curve.levelID64)) as Level)?.Elevation ?? 0;
            return Math.Round(UnitUtils.ConvertFromInternalUnits(middle.Z - levelElevation, UnitTypeId.Millimeters), 1);
        }

        /// <summary>The size the user gives in mm (a square for a rectangular type); null when cancelled.</summary>
        private static DimensionData AskSize(MEPCurveType curveType)
        {
            var dialog = new CRevDoubleInputDlgVM
            {
                Title = curveType.Name,
                Tittle = curveType.Name,
                Message = CRevString.localStr(0, "Size (mm):"),
                InputValue1 = 100,
            };
            dialog.IsOpen = true;
            if (dialog.DialogResult != 1 || dialog.InputValue1 <= 0)
                return null;
            return curveType.Shape == ConnectorProfileType.Round ? new DimensionData(dialog.InputValue1)
                : new DimensionData(dialog.InputValue1, dialog.InputValue1) { Shape = curveType.Shape };
        }
    }
}
