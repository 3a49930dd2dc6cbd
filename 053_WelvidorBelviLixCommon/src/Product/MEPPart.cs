/*
 * Wraps one ElementBase as a product part: the constructor stores the element and calls Init, and
 * the rest is read from the element's parameters, location and geometry. Segment length, solid
 * volume and transition eccentricity are computed on first read and cached in private fields,
 * where zero or null means not yet computed. Flange codes come from four fabrication hanger
 * parameters through FetchFlangeCodes, and until it has run the FlangeType getters return empty
 * strings. The part number goes through the FabricationProductCode parameter:
 * GetPartNumberFromElement reads it, and SetPartNumberToElement writes PartNumber to it.
 */
using Welvidor.RevitAPI.Element;
using System.Collections.Generic;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Common.Product
{
    public partial class MEPPart
    {

        /// <summary>
        /// Cached length in whole millimetres; zero means not yet computed, so a part with no curve
        /// length is measured again on every read.
        /// </summary>
        private int segmentLenMM;
        /// <summary>
        /// Cached volume; a stored zero triggers a fresh TotalSolidVolumeCMM call on the next read.
        /// </summary>
        private long volumeSumCMM;
        /// <summary>
        /// Null until Eccentricity is first read on a transition family instance.
        /// </summary>
        private TransitionFittingEccentricity? transitionEccentricity;
        /// <summary>
        /// Keyed by CSharedParamId values cast to int and null until FetchFlangeCodes runs; its
        /// values are never null because that method replaces null with empty.
        /// </summary>
        private Dictionary<int, string>? flangeCodes;

        public MEPPart(ElementBase element)
        {
            Element = element;
            Init();
        }

        public ElementBase Element { get; }

        public bool IsFamilyInstance { get; private set; }

        public ElementType FamilyType { get; private set; }
        public PartType InstancePartType { get; private set; }
        public string FamilyName { get; private set; }
        public string FamilyTypeName { get; private set; }

        public int PysicalRunningIndex { get; set; } = 0;

        public string PartNumber { get; set; } = null;

        public string Manufacturer { get; private set; } = null;
        public MEPPartManufacturerId ManufacturerId { get; private set; } = MEPPartManufacturerId.MCGENERIC;

        public string ProductCode { get; private set; } = null;

        /// <summary>
        /// Returns an empty string both when the flange codes have not been fetched and when the
        /// key is missing; otherwise it returns the stored value, which may itself be empty.
        /// FlangeType2 to 4 follow the same pattern with the next hanger type keys.
        /// </summary>
        public string FlangeType1
        {
            get
            {
                string strFlangeType1 = string.Empty;
                if (flangeCodes != null)
                {
                    if (!flangeCodes.TryGetValue((int)CSharedParamId.FabricationHangerType1, out strFlangeType1))
                        return "";
                    return strFlangeType1;
                }
                return string.Empty;
            }
        }

        public string FlangeType2
        {
            get
            {
                string strFlangeType2 = string.Empty;
                if (flangeCodes != null)
                {
                    if (!flangeCodes.TryGetValue((int)CSharedParamId.FabricationHangerType2, out strFlangeType2))
                        return "";
                    return strFlangeType2;
                }
                return string.Empty;
            }
        }

        public string FlangeType3
        {
            get
            {
                string strFlangeType3 = string.Empty;
                if (flangeCodes != null)
                {
                    if (!flangeCodes.TryGetValue((int)CSharedParamId.FabricationHangerType3, out strFlangeType3))
                        return "";
                    return strFlangeType3;
                }
                return string.Empty;
            }
        }

        public string FlangeType4 
        { 
            get
            {
                string strFlangeType4 = string.Empty;
                if (flangeCodes != null)
                {
                    if (!flangeCodes.TryGetValue((int)CSharedParamId.FabricationHangerType4, out strFlangeType4))
                        return "";
                    return strFlangeType4;
                }
                return string.Empty;
            }
        }

        public int SegmentLengthMM
        {
            get
            {
                // Recomputes while the cached value is near zero; a location that is not a curve,
                // or has no curve, yields 0. Example: a 1.5 ft curve converts to 457.2 mm and
                // rounds to 457.
                if (Math.Abs(segmentLenMM) < ComparisonTreshold.DECIMAL_COMPARISON_TRESHOLD)
                {
                    var curve = Element.ApiElement.Location as LocationCurve;
                    segmentLenMM = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(curve?.Curve?.Length ?? 0, UnitTypeId.Millimeters));
                }
                return segmentLenMM;
            }
        }

        public TransitionFittingEccentricity? Eccentricity
        {
            get
            {
                // Returns null for anything but transition family instances; otherwise the
                // calculator is built once and reused, and it receives this part as its source.
                if (!IsFamilyInstance) { return null; }
                if (InstancePartType != PartType.Transition) { return null; }
                if (transitionEccentricity == null && InstancePartType == PartType.Transition) { FetchTransitionEccentricity(); }
                return transitionEccentricity;
            }
        }

        public long TotalSolidVolumeCMM { get { if (volumeSumCMM == 0) { volumeSumCMM = Element.TotalSolidVolumeCMM(); } return volumeSumCMM; } }

        public string GetPartNumberFromElement()
        {
            // partNumber starts empty, so an empty string comes back if tryGetValue leaves it
            // unassigned.
            string partNumber = string.Empty;

            Element.Parameters.tryGetValue(CSharedParamId.FabricationProductCode, ref partNumber);
            return partNumber;
        }

        public bool SetPartNumberToElement()
        {
            // Without edit permission nothing is written and false is returned; otherwise the
            // result of setValue is passed on, and a null PartNumber is handed over as is.
            if (!Element.PermissionToEdit) { return false; }
            return Element.Parameters.setValue(CSharedParamId.FabricationProductCode, PartNumber);
        }

        private void FetchFlangeCodes()
        {

            // A fresh dictionary on each call keeps the Add calls below from throwing on keys
            // added by an earlier call.
            flangeCodes = new Dictionary<int, string>();
            string flangeGUID1 = string.Empty;
            string flangeGUID2 = string.Empty;
            string flangeGUID3 = string.Empty;
            string flangeGUID4 = string.Empty;

            var element = Element.Parameters;
            element.tryGetValue(CSharedParamId.FabricationHangerType1, ref flangeGUID1);
            element.tryGetValue(CSharedParamId.FabricationHangerType2, ref flangeGUID2);
            element.tryGetValue(CSharedParamId.FabricationHangerType3, ref flangeGUID3);
            element.tryGetValue(CSharedParamId.FabricationHangerType4, ref flangeGUID4);


            flangeCodes.Add((int)CSharedParamId.FabricationHangerType1, flangeGUID1 ?? string.Empty);
            flangeCodes.Add((int)CSharedParamId.FabricationHangerType2, flangeGUID2 ?? string.Empty);
            flangeCodes.Add((int)CSharedParamId.FabricationHangerType3, flangeGUID3 ?? string.Empty);
            flangeCodes.Add((int)CSharedParamId.FabricationHangerType4, flangeGUID4 ?? string.Empty);

        }

        private void FetchTransitionEccentricity()
        {
            // Both branches build a GenericTransitionEccentricity, so LINDAB parts and all others
            // get the same calculation.
            var manu = ManufacturerId;
            if (manu == MEPPartManufacturerId.LINDAB)
            {
                transitionEccentricity = new GenericTransitionEccentricity(this);
            }
            else
            {
                transitionEccentricity = new GenericTransitionEccentricity(this);

            }
        }
    }
}
