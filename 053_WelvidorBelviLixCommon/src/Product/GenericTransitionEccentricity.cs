/*
 * Sorts the two connectors of a transition fitting by profile area and classifies how the larger
 * end sits relative to the smaller one into an Alternative from 1 to 6. Calculate hands off to
 * CalculateByConnectors. That method moves the big connector's origin into the small connector's
 * coordinate system and builds the midpoints of both profiles' four edges in that plane. It then
 * flags which edge pairs coincide within 0.0001 internal units, and those flags pick the class. It
 * returns false and sets nothing for non-family instances, connector counts other than two, or
 * oval ends.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using System.Linq;
using System;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Product
{
    public class GenericTransitionEccentricity : TransitionFittingEccentricity
    {
        public GenericTransitionEccentricity(MEPPart mepPart) : base(mepPart) { }

        protected override bool Calculate()
        {
            return CalculateByConnectors();
        }

        /// <summary>
        /// Area here is the bounding rectangle: width times height for rectangular ends, and the
        /// diameter squared for round ends, e.g. radius 0.25 gives 0.5 × 0.5 = 0.25. Any other
        /// shape gives 0 and so sorts first. The value is used only as the sort key.
        /// </summary>
        private void GetConnectorArea(Connector c, out double a)
        {
            double widthMat = 0.0;
            double heightMat = 0.0;

            if (c.Shape == ConnectorProfileType.Rectangular)
            {
                widthMat = c.Width;
                heightMat = c.Height;
            }
            else if (c.Shape == ConnectorProfileType.Round)
            {
                widthMat = c.Radius * 2.0;
                heightMat = widthMat;
            }
            else
            {
                a = 0.0;
                return;
            }
            a = widthMat * heightMat;
        }

        private bool CalculateByConnectors()
        {
            FamilyInstance element = Part.Element.ApiElement as FamilyInstance;
            if (element == null) { return false; }

            ConnectorSet connectors = element.MEPModel.ConnectorManager.Connectors;

            // Oval ends must be rejected here because the size reads below treat every
            // non-rectangular connector as round and would read its radius.
            if (connectors.Size != 2 || connectors.Cast<Connector>().Any(c => c.Shape == ConnectorProfileType.Oval))
                return false;

            // OrderBy is stable, so for two ends of equal area the first in connector-set order
            // becomes conSmall. First and Last each enumerate the ordered sequence again.
            IOrderedEnumerable<Connector> sortedConnectors = connectors.Cast<Connector>().OrderBy(c => { double a = 0.0; GetConnectorArea(c, out a); return a; });

            Connector conSmall = sortedConnectors.First();
            Connector conBig = sortedConnectors.Last();

            // Small
            double smallWidthMat = conSmall.Shape == ConnectorProfileType.Rectangular ? conSmall.Width : conSmall.Radius * 2.0;
            double smallHeightMat = conSmall.Shape == ConnectorProfileType.Rectangular ? conSmall.Height : conSmall.Radius * 2.0;

            // Big
            double bigWidthMat = conBig.Shape == ConnectorProfileType.Rectangular ? conBig.Width : conBig.Radius * 2.0;
            double bigHeightMat = conBig.Shape == ConnectorProfileType.Rectangular ? conBig.Height : conBig.Radius * 2.0;

            bool isOffsetByWidthZero = false;
            bool isOffsetByWidthNonZero = false;
            bool isOffsetByHeightZero = false;
            bool isOffsetByHeightNonZero = false;

            // Spatial
            XYZ spatial = conBig.CoordinateSystem.Origin.TransformTo(conSmall.CoordinateSystem, false);

            UV offsetUV = spatial.ToUV();

            // Edge midpoints of the small profile centred at the origin: ±V by half the height, ±U
            // by half the width. The big ones below are the same points shifted by offsetUV.
            UV smallUZero = (UV.BasisV).Multiply(smallHeightMat / 2.0);
            UV smallVZero = (UV.BasisU).Multiply(smallWidthMat / 2.0);
            UV smallUBasis = (UV.BasisV).Multiply(-smallHeightMat / 2.0);
            UV smallVBasis = (UV.BasisU).Multiply(-smallWidthMat / 2.0);

            UV bigUZero = offsetUV.Add((UV.BasisV).Multiply(bigHeightMat / 2.0));
            UV bigVZero = offsetUV.Add((UV.BasisU).Multiply(bigWidthMat / 2.0));
            UV bigUBasis = offsetUV.Add((UV.BasisV).Multiply(-bigHeightMat / 2.0));
            UV bigVBasis = offsetUV.Add((UV.BasisU).Multiply(-bigWidthMat / 2.0));

            // Positive-V edges coincide when offsetUV.V + bigH/2 equals smallH/2, e.g. small
            // height 0.6, big height 1.0 and V offset -0.2 give 0.3 on both sides. This and the
            // next three tests compare the +V, +U, -V and -U edges in turn.
            if (Math.Abs(smallUZero.V - bigUZero.V) < 0.0001) // Y y
            {
                isOffsetByWidthZero = true;
            }

            if (Math.Abs(smallVZero.U - bigVZero.U) < 0.0001) // X x
            {
                isOffsetByHeightZero = true;
            }

            if (Math.Abs(smallUBasis.V - bigUBasis.V) < 0.0001) // Y x
            {
                isOffsetByWidthNonZero = true;
            }

            if (Math.Abs(smallVBasis.U - bigVBasis.U) < 0.0001) // X y
            {
                isOffsetByHeightNonZero = true;
            }

            // Tested first because with equal sizes and no offset all four edges also coincide,
            // which would otherwise fall into class 2.
            if (offsetUV.GetLength() < 0.0001) // Same center for both ends
            {
                Alternative = 1;
                return true;
            }

            // Class 2: the +V and +U edges both line up, or the -V and -U edges both do, so the
            // ends share one corner.
            if ((isOffsetByWidthZero && isOffsetByHeightZero) || (isOffsetByWidthNonZero && isOffsetByHeightNonZero))
            {
                Alternative = 2;
                return true;
            }

            // Class 3: the mixed pairs, +V with -U or -V with +U, which cover the other two
            // corners.
            if ((isOffsetByWidthZero && isOffsetByHeightNonZero) || (isOffsetByWidthNonZero && isOffsetByHeightZero))
            {
                Alternative = 3;
                return true;
            }

            // Class 4: no U edge lines up and the centres match in U, while one V edge lines up.
            // The ends are flush on one side and centred in the other direction.
            if (!isOffsetByHeightNonZero && !isOffsetByHeightZero && Math.Abs(offsetUV.U) < 0.0001 && (isOffsetByWidthZero | isOffsetByWidthNonZero))
            {
                Alternative = 4;
                return true;
            }

            // Class 5 mirrors class 4 with U and V swapped.
            if (!isOffsetByWidthZero && !isOffsetByWidthNonZero && Math.Abs(offsetUV.V) < 0.0001 && (isOffsetByHeightNonZero | isOffsetByHeightZero))
            {
                Alternative = 5;
                return true;
            }

            Alternative = 6;
            // Only class 6 sets offsets, converted to millimetres and rounded to whole
            // millimetres.
            OffsetEMM = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(smallVBasis.U - bigVBasis.U, UnitTypeId.Millimeters));
            // OffsetHMM is offsetUV.V + (bigH - smallH)/2, e.g. heights of 300 mm and 200 mm with
            // a 20 mm V offset give 20 + 50 = 70.
            OffsetHMM = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(bigUZero.V - smallUZero.V, UnitTypeId.Millimeters));

            return true;
        }
    }
}
