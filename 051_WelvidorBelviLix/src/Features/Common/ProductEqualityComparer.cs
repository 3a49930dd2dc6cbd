/*
 * Decides whether two network elements count as the same product, so they can be grouped under one
 * part number, and builds a text form from the same properties. Elements match when their
 * categories are equal and, depending on subtype, their part data and main dimension agree.
 * Product elements must also agree on branch count and every branch dimension. GetHashCode folds
 * the same properties, category first, starting from 5 and multiplying by 11 before each addition.
 * The static ToString writes the properties as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Product;

namespace Welvidor.BelviLix.Features.Common
{
    public class ProductEqualityComparer : IEqualityComparer<CRevDetailedElement>
    {
        /// <summary>
        /// The text starts with the category and a tab, followed by the subtype's fields. The curve
        /// and product forms both append the main dimension after the part data but leave out
        /// branches.
        /// </summary>
        public static string ToString(CRevDetailedElement obj)
        {
            string text = obj.Category64.ToString() + "\t";

            if (obj is CRevCurveElement)
            {
                var data = obj as CRevCurveElement;
                return text + ToString(data);
            }
            else if (obj is CRevProductElement)
            {
                var data = obj as CRevProductElement;
                return text + ToString(data);
            }

            return text + ToString(obj.PartData);
        }

        // Determines whether the specified objects are equal.
        public bool Equals(CRevDetailedElement x, CRevDetailedElement y)
        {
            if (x != null && y != null)
            {
                bool equal = (x.Category64 == y.Category64);

                if (x is CRevCurveElement && y is CRevCurveElement)
                {
                    return (equal && Equals(x as CRevCurveElement, y as CRevCurveElement));
                }
                else if (x is CRevProductElement && y is CRevProductElement)
                {
                    return (equal && Equals(x as CRevProductElement, y as CRevProductElement));
                }

                return (equal && Equals(x.PartData, y.PartData));
            }

            return (x == null && y == null);
        }

        // Returns a hash code for the specified object.
        public int GetHashCode(CRevDetailedElement obj)
        {
            // The subtype is chosen from the runtime type of obj alone, checked in the same order
            // as in Equals.
            int hash = 5;
            hash = hash * 11 + obj.Category64.GetHashCode();

            if (obj is CRevCurveElement)
            {
                var data = obj as CRevCurveElement;
                hash = hash * 11 + GetHashCode(data);
            }
            else if (obj is CRevProductElement)
            {
                var data = obj as CRevProductElement;
                hash = hash * 11 + GetHashCode(data);
            }
            else
            {
                hash = hash * 11 + GetHashCode(obj.PartData);
            }
            return hash;
        }

        /// <summary>
        /// Each field is written as value, space, tab, so a family name "Tee" becomes "Tee \t" and
        /// a null name becomes " \t". The eccentricity is appended only when present.
        /// </summary>
        private static string ToString(MEPPart obj)
        {
            var txt = new StringBuilder();
            txt.AppendFormat("{0} {1}", (obj.FamilyName ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", (obj.Manufacturer ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", (obj.FamilyTypeName ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", obj.SegmentLengthMM, "\t");
            txt.AppendFormat("{0} {1}", obj.TotalSolidVolumeCMM, "\t");
            txt.AppendFormat("{0} {1}", obj.InstancePartType, "\t");
            txt.AppendFormat("{0} {1}", (obj.FlangeType1 ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", (obj.FlangeType2 ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", (obj.FlangeType3 ?? string.Empty), "\t");
            txt.AppendFormat("{0} {1}", (obj.FlangeType4 ?? string.Empty), "\t");
            if (obj.Eccentricity != null)
            {
                txt.Append(ToString(obj.Eccentricity));
            }

            return txt.ToString();
        }

        private static string ToString(CRevCurveElement obj)
        {
            return ToString(obj.PartData) + ToString(obj.MainDimension.Dimensions);
        }

        private static string ToString(CRevProductElement obj)
        {
            return ToString(obj.PartData) + ToString(obj.MainDimension.Dimensions);
        }

        /// <summary>
        /// A null eccentricity writes -1, 0, 0 as placeholders. A present one writes its
        /// alternative and both offsets, whatever the alternative is.
        /// </summary>
        private static string ToString(TransitionFittingEccentricity obj)
        {
            var txt = new StringBuilder();

            if (obj != null)
            {
                txt.AppendFormat("{0} {1}", obj.Alternative, "\t");
                txt.AppendFormat("{0} {1}", obj.OffsetEMM, "\t");
                txt.AppendFormat("{0} {1}", obj.OffsetHMM, "\t");
            }
            else
            {
                txt.AppendFormat("{0} {1}", -1, "\t");
                txt.AppendFormat("{0} {1}", 0, "\t");
                txt.AppendFormat("{0} {1}", 0, "\t");
            }

            return txt.ToString();
        }

        /// <summary>
        /// Round writes the diameter followed by -1, while rectangular and oval write width and
        /// height. Any other shape writes only the shape, and null writes -1, 0, 0.
        /// </summary>
        private static string ToString(Welvidor.RevitAPI.Common.DimensionData obj)
        {
            var txt = new StringBuilder();
            if (obj != null)
            {
                txt.AppendFormat("{0} {1}", obj.Shape, "\t");

                if (obj.Shape == ConnectorProfileType.Round)
                {
                    txt.AppendFormat("{0} {1}", obj.DiameterMM, "\t");
                    txt.AppendFormat("{0} {1}", -1, "\t");
                }
                else if (obj.Shape == ConnectorProfileType.Rectangular)
                {
                    txt.AppendFormat("{0} {1}", obj.WidthMM, "\t");
                    txt.AppendFormat("{0} {1}", obj.HeightMM, "\t");
                }
                else if (obj.Shape == ConnectorProfileType.Oval)
                {
                    txt.AppendFormat("{0} {1}", obj.WidthMM, "\t");
                    txt.AppendFormat("{0} {1}", obj.HeightMM, "\t");
                }
            }
            else
            {
                txt.AppendFormat("{0} {1}", -1, "\t");
                txt.AppendFormat("{0} {1}", 0, "\t");
                txt.AppendFormat("{0} {1}", 0, "\t");
            }

            return txt.ToString();
        }

        /// <summary>
        /// Curve elements match when their part data match and then their main dimensions match.
        /// </summary>
        private bool Equals(CRevCurveElement x, CRevCurveElement y)
        {
            if (x != null && y != null)
            {
                if (Equals(x.PartData, y.PartData))
                {
                    return Equals(x.MainDimension.Dimensions, y.MainDimension.Dimensions);
                }

                return false;
            }

            return (x == null && y == null);
        }

        /// <summary>
        /// Branch dimensions are compared position by position from index 0 to BranchCount minus
        /// one. This happens only after the branch counts agree, so BranchDimension is never asked
        /// for an index one side lacks.
        /// </summary>
        private bool Equals(CRevProductElement x, CRevProductElement y)
        {
            if (x != null && y != null)
            {
                var isEqual = (Equals(x.PartData, y.PartData) && Equals(x.MainDimension.Dimensions, y.MainDimension.Dimensions)
                    && x.BranchCount == y.BranchCount);

                if (isEqual)
                {
                    for (short i = 0; i < x.BranchCount; i++)
                    {
                        isEqual = (isEqual && Equals(x.BranchDimension(i).Dimensions, y.BranchDimension(i).Dimensions));
                    }
                }

                return isEqual;
            }

            return (x == null && y == null);
        }

        /// <summary>
        /// Name, manufacturer, type and flange strings are compared case-sensitively under
        /// invariant-culture rules, and a null string equals only another null. Segment length and
        /// solid volume must match exactly.
        /// </summary>
        private bool Equals(MEPPart x, MEPPart y)
        {
            if (x != null && y != null)
            {
                return (string.Equals(x.FamilyName, y.FamilyName, StringComparison.InvariantCulture)
                    && string.Equals(x.Manufacturer, y.Manufacturer, StringComparison.InvariantCulture)
                    && string.Equals(x.FamilyTypeName, y.FamilyTypeName, StringComparison.InvariantCulture)
                    && IsSegmentLengthEqual(x.SegmentLengthMM, y.SegmentLengthMM)
                    && IsSolidVolumeEqual(x.TotalSolidVolumeCMM, y.TotalSolidVolumeCMM)
                    && Object.Equals(x.InstancePartType, y.InstancePartType)
                    && string.Equals(x.FlangeType1, y.FlangeType1, StringComparison.InvariantCulture)
                    && string.Equals(x.FlangeType2, y.FlangeType2, StringComparison.InvariantCulture)
                    && string.Equals(x.FlangeType3, y.FlangeType3, StringComparison.InvariantCulture)
                    && string.Equals(x.FlangeType4, y.FlangeType4, StringComparison.InvariantCulture)
                    && IsEqual(x.Eccentricity, y.Eccentricity)
                    );
            }

            return (x == null && y == null);
        }

        /// <summary>
        /// Shapes must match first. Round compares only the diameter, rectangular and oval compare
        /// width and height, and any other shape counts as equal on shape alone. For example, two
        /// round profiles of 100 mm diameter are equal even if their width values differ.
        /// </summary>
        private bool Equals(Welvidor.RevitAPI.Common.DimensionData x, Welvidor.RevitAPI.Common.DimensionData y)
        {
            if (x != null && y != null)
            {
                if (x.Shape == y.Shape)
                {
                    if (x.Shape == ConnectorProfileType.Round && x.Shape == ConnectorProfileType.Round)
                    {
                        return x.DiameterMM == y.DiameterMM;
                    }
                    else if (x.Shape == ConnectorProfileType.Rectangular && x.Shape == ConnectorProfileType.Rectangular)
                    {
                        return ((x.WidthMM == y.WidthMM) && (x.HeightMM == y.HeightMM));
                    }
                    else if (x.Shape == ConnectorProfileType.Oval && x.Shape == ConnectorProfileType.Oval)
                    {
                        return ((x.WidthMM == y.WidthMM) && (x.HeightMM == y.HeightMM));
                    }

                    return true;
                }

                return false;
            }

            return (x == null && y == null);
        }

        /// <summary>
        /// Null strings are hashed as empty strings, and the eccentricity adds to the hash only
        /// when present.
        /// </summary>
        private int GetHashCode(MEPPart obj)
        {
            var hash = 5;
            hash = hash * 11 + (obj.FamilyName ?? string.Empty).GetHashCode();
            hash = hash * 11 + (obj.Manufacturer ?? string.Empty).GetHashCode();
            hash = hash * 11 + (obj.FamilyTypeName ?? string.Empty).GetHashCode();
            hash = hash * 11 + obj.SegmentLengthMM.GetHashCode();
            hash = hash * 11 + obj.TotalSolidVolumeCMM.GetHashCode();
            hash = hash * 11 + obj.InstancePartType.GetHashCode();
            hash = hash * 11 + (obj.FlangeType1 ?? string.Empty).GetHashCode();
            hash = hash * 11 + (obj.FlangeType2 ?? string.Empty).GetHashCode();
            hash = hash * 11 + (obj.FlangeType3 ?? string.Empty).GetHashCode();
            hash = hash * 11 + (obj.FlangeType4 ?? string.Empty).GetHashCode();
            if (obj.Eccentricity != null)
            {
                hash = hash * 11 + GetHashCode(obj.Eccentricity);
            }

            return hash;
        }

        private int GetHashCode(CRevCurveElement obj)
        {
            var hash = 5;
            // Each step multiplies the running hash by 11 before adding, so the result depends on
            // the order in which the parts are folded in.
            hash = hash * 11 + GetHashCode(obj.MainDimension.Dimensions);
            hash = hash * 11 + GetHashCode(obj.PartData);
            return hash;
        }

        private int GetHashCode(CRevProductElement obj)
        {
            var hash = 5;
            hash = hash * 11 + GetHashCode(obj.MainDimension.Dimensions);
            hash = hash * 11 + GetHashCode(obj.PartData);
            // Branches are folded in index order, matching the position-by-position comparison in
            // Equals.
            for (short i = 0; i < obj.BranchCount; i++)
            {
                hash = hash * 11 + GetHashCode(obj.BranchDimension(i).Dimensions);
            }
            return hash;
        }

        /// <summary>
        /// Offsets enter the hash only for the Offset alternative, mirroring IsEqual, which
        /// compares offsets only when both sides are Offset.
        /// </summary>
        private int GetHashCode(TransitionFittingEccentricity obj)
        {
            var hash = 5;
            hash = hash * 11 + obj.Alternative.GetHashCode();
            if (obj.Alternative == global::Alternative.Offset)
            {
                hash = hash * 11 + obj.OffsetEMM.GetHashCode();
                hash = hash * 11 + obj.OffsetHMM.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// The shape's enum value is added as an int, followed by the same per-shape fields that
        /// Equals compares.
        /// </summary>
        private int GetHashCode(Welvidor.RevitAPI.Common.DimensionData obj)
        {
            var hash = 5;
            hash = hash * 11 + (int)obj.Shape;
            if (obj.Shape == ConnectorProfileType.Round)
            {
                hash = hash * 11 + obj.DiameterMM.GetHashCode();
            }
            else if (obj.Shape == ConnectorProfileType.Rectangular)
            {
                hash = hash * 11 + obj.WidthMM.GetHashCode();
                hash = hash * 11 + obj.HeightMM.GetHashCode();
            }
            else if (obj.Shape == ConnectorProfileType.Oval)
            {
                hash = hash * 11 + obj.WidthMM.GetHashCode();
                hash = hash * 11 + obj.HeightMM.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Exact integer comparison; Object.Equals boxes both values and compares them.
        /// </summary>
        private bool IsSegmentLengthEqual(int x, int y)
        {
            return Object.Equals(x, y);
        }

        private bool IsSolidVolumeEqual(long x, long y)
        {
            return Object.Equals(x, y);
        }

        /// <summary>
        /// When both sides are Offset, only the two offsets are compared. Otherwise equality rests
        /// on the alternative alone, so the offsets of non-Offset eccentricities never matter. Null
        /// equals only null.
        /// </summary>
        private bool IsEqual(TransitionFittingEccentricity x, TransitionFittingEccentricity y)
        {
            if (x != null && y != null)
            {
                if (x.Alternative == global::Alternative.Offset && y.Alternative == global::Alternative.Offset)
                {
                    return (Object.Equals(x.OffsetEMM, y.OffsetEMM)
                        && Object.Equals(x.OffsetHMM, y.OffsetHMM));
                }

                return Object.Equals(x.Alternative, y.Alternative);
            }

            return (x == null && y == null);
        }
    }
}
