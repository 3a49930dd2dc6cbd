/*
 * Wraps a Revit insulation or lining element and answers part-dimension queries from its host's
 * dimensions, enlarged by twice the insulation thickness. Host dimensions must be supplied through
 * SetHostDimensions. Until then, the counts return 0, the extents return an empty DimensionExtent
 * and EndDimension returns null. UpdateParameters writes only for the SurfaceArea role. For duct
 * or flex duct hosts it copies Revit's built-in insulation area. For other hosts it computes the
 * area from the enlarged dimensions.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.Common.Geometry;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Element
{
    public class InsulationElement : ElementBase, IPartDimensions, IParametricElement
    {
        private PartDimensions hostDimensions;
        private InsulationLiningBase apiInsulation;

        /// <summary>
        /// The base constructor leaves ApiElement null when the id is not found. The cast then
        /// yields null, so a missing element and a non-insulation element both end in the
        /// ArgumentException.
        /// </summary>
        public InsulationElement(Document doc, ElementId eid)
            : base(doc, eid)
        {
            apiInsulation = ApiElement as InsulationLiningBase;
            if (apiInsulation == null)
            {
                throw new ArgumentException("Elment is not insulation element!");
            }
        }

        public InsulationElement(InsulationLiningBase insu)
            : base(insu)
        {
            apiInsulation = insu;
        }

        public InsulationLiningBase InsulationApiElement
        {
            get { return apiInsulation; }
        }

        public Autodesk.Revit.DB.Element HostApiElement
        {
            get
            {
                if (!ApiElement.IsValidObject)
                {
                    return null;
                }
                // HostElementId is resolved in the insulation's own document.
                return ApiElement.Document.GetElement(InsulationApiElement.HostElementId);
            }
        }

        public bool HostDimensionsSet
        {
            get
            {
                return hostDimensions != null;
            }
        }
        public bool IsDuctCurveInsulation
        {
            get
            {
                Int64 cat = HostApiElement.CategoryOf64();
                return (cat == (Int64)BuiltInCategory.OST_DuctCurves || cat == (Int64)BuiltInCategory.OST_FlexDuctCurves);
            }
        }
        public double Thickness
        {
            // Revit stores thickness in internal feet. For example, 0.1 ft converts to 30.48 mm.
            get { return UnitUtils.ConvertFromInternalUnits(InsulationApiElement.Thickness, UnitTypeId.Millimeters); }
        }
        public short BranchCount
        {
            get
            {
                if (!HostDimensionsSet)
                {
                    return 0;
                }
                return hostDimensions.BranchCount;
            }
        }
        public short ClosedEndCount
        {
            get
            {
                if (!HostDimensionsSet)
                {
                    return 0;
                }
                return hostDimensions.ClosedEndCount;
            }
        }
        public DimensionExtent MainDimension
        {
            get
            {
                if (!HostDimensionsSet)
                {
                    return new DimensionExtent();
                }
                return hostDimensions.MainDimension;
            }
        }

        public DimensionExtent BranchDimension(short branchIndex)
        {
            if (!HostDimensionsSet)
            {
                return new DimensionExtent();
            }
            return hostDimensions.BranchDimension(branchIndex);
        }

        public DimensionData EndDimension(short endIndex)
        {
            if (!HostDimensionsSet)
            {
                return null;
            }
            return hostDimensions.EndDimension(endIndex);
        }

        /// <summary>
        /// Sets host dimensions. But before setting them it enlarges the dimensions with insulation thickness.
        /// </summary>
        /// <param name="ipd">Dimensions of insulations host element.</param>
        public void SetHostDimensions(IPartDimensions ipd)
        {
            if (ipd == null)
            {
                throw new ArgumentNullException();
            }

            // Thickness is in millimetres, so the value passed to EnlargedCopy is twice that. For
            // example, 25 mm insulation passes 50, which accounts for insulation on both sides of
            // the host.
            hostDimensions = PartDimensions.EnlargedCopy(ipd, Thickness * 2);
        }

        public bool UpdateParameters(ParameterRole role)
        {
            // The && short-circuits, so any other role returns false without reading or writing a
            // parameter.
            return role == ParameterRole.SurfaceArea && UpdateSurfaceAreaParameter();
        }

        /// <summary>
        /// Updates insulation surface parameter if it exists.
        /// </summary>
        /// <returns>true if surface area is found and updated.</returns>
        private bool UpdateSurfaceAreaParameter()
        {
            if (!ApiElement.IsValidObject)
            {
                return false;
            }
            double surfaceArea = 0;
            // For duct curve hosts, the area Revit already computes is used. Both reading the
            // built-in value and writing the shared parameter must succeed for the result to be
            // true.
            if (IsDuctCurveInsulation)
            {
                return (Parameters.tryGetValue(BuiltInParameter.RBS_CURVE_INSULATION_AREA, ref surfaceArea)
                    && Parameters.setValue(CSharedParamId.SURFACE_AREA, surfaceArea));
            }
            if (HostDimensionsSet)
            {
                // The calculator works in millimetres to match the enlarged host dimensions. The
                // area comes back in square metres, the same unit handed to setValue.
                PartDimensionCalculator c = new(UnitTypeId.Millimeters);
                surfaceArea = c.CalculateSurfaceOf(this, UnitTypeId.SquareMeters);

                return Parameters.setValue(CSharedParamId.SURFACE_AREA, surfaceArea, UnitTypeId.SquareMeters);
            }
            // A host that is not a duct and has no host dimensions set gets no area, and nothing
            // is written.
            return false;
        }
    }
}
