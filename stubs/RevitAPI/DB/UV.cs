// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UV, written from the add-ins' calls.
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
    public class UV
    {
        public static readonly UV Zero = new UV(0, 0);
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public UV Add(UV source) => new UV(U + source.U, V + source.V);
        public UV Subtract(UV source) => new UV(U - source.U, V - source.V);
        public UV Multiply(double value) => new UV(U * value, V * value);
        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double DistanceTo(UV source) => Subtract(source).GetLength();
        public bool IsAlmostEqualTo(UV source) => DistanceTo(source) < 1e-9;
        public static UV operator +(UV left, UV right) => left.Add(right);
        public static UV operator -(UV left, UV right) => left.Subtract(right);
        /// <summary>
        /// Coordinates print in their shortest form here, such as (1, 0), whereas Revit prints each
        /// coordinate with nine fixed decimals.
        /// </summary>
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1})", U, V);
        public static UV BasisU => new UV(1, 0);
        public static UV BasisV => new UV(0, 1);
        public static UV operator *(double value, UV right) => right.Multiply(value);
        public static UV operator *(UV left, double value) => left.Multiply(value);
    }
}
