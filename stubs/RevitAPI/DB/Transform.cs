// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Transform, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class Transform
    {
        public Transform(Transform source) { Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ; }
        internal Transform(XYZ origin, XYZ x, XYZ y, XYZ z) { Origin = origin; BasisX = x; BasisY = y; BasisZ = z; }
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public double Scale => BasisX.GetLength();
        public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool IsTranslation => BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public XYZ OfVector(XYZ vector) => BasisX.Multiply(vector.X) + BasisY.Multiply(vector.Y) + BasisZ.Multiply(vector.Z);
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public Transform Multiply(Transform right) => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);
        public Transform Inverse
        {
            get
            {
                // the inverse of the 3x3 basis matrix by its adjugate, then the origin moved back
                XYZ a = BasisX, b = BasisY, c = BasisZ;
                // A basis with a zero determinant is divided through here, giving infinite or NaN
                // values, whereas Revit throws when the transform cannot be inverted.
                double det = a.TripleProduct(b, c);
                XYZ r0 = b.CrossProduct(c).Divide(det), r1 = c.CrossProduct(a).Divide(det), r2 = a.CrossProduct(b).Divide(det);
                var x = new XYZ(r0.X, r1.X, r2.X); var y = new XYZ(r0.Y, r1.Y, r2.Y); var z = new XYZ(r0.Z, r1.Z, r2.Z);
                var inv = new Transform(XYZ.Zero, x, y, z);
                inv.Origin = inv.OfVector(Origin).Negate();
                return inv;
            }
        }
        public bool AlmostEqual(Transform right) => Origin.IsAlmostEqualTo(right.Origin) && BasisX.IsAlmostEqualTo(right.BasisX) && BasisY.IsAlmostEqualTo(right.BasisY) && BasisZ.IsAlmostEqualTo(right.BasisZ);
        public static Transform CreateTranslation(XYZ vector) { var t = Identity; t.Origin = vector; return t; }
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var k = axis.Normalize();
            Func<XYZ, XYZ> rot = v => v.Multiply(Math.Cos(angle)) + k.CrossProduct(v).Multiply(Math.Sin(angle)) + k.Multiply(k.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform(XYZ.Zero, rot(XYZ.BasisX), rot(XYZ.BasisY), rot(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }
        public static Transform CreateReflection(Plane plane)
        {
            var n = plane.Normal.Normalize();
            Func<XYZ, XYZ> refl = v => v - n.Multiply(2 * n.DotProduct(v));
            var t = new Transform(XYZ.Zero, refl(XYZ.BasisX), refl(XYZ.BasisY), refl(XYZ.BasisZ));
            t.Origin = n.Multiply(2 * n.DotProduct(plane.Origin));
            return t;
        }
        /// <summary>
        /// Any index other than 0 or 1 returns BasisZ here, whereas Revit rejects an index outside
        /// 0 to 2.
        /// </summary>
        public XYZ get_Basis(int index) => index == 0 ? BasisX : index == 1 ? BasisY : BasisZ;
        public bool HasReflection => BasisX.TripleProduct(BasisY, BasisZ) < 0;
        /// <summary>
        /// Only orthogonality is tested here, so unequal basis lengths still pass, whereas a
        /// conformal transform in Revit also needs equal lengths.
        /// </summary>
        public bool IsConformal => Math.Abs(BasisX.DotProduct(BasisY)) < 1e-9 && Math.Abs(BasisY.DotProduct(BasisZ)) < 1e-9 && Math.Abs(BasisX.DotProduct(BasisZ)) < 1e-9;
    }
}
