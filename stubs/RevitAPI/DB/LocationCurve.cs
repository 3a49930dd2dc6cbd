// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LocationCurve, written from the add-ins' calls.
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
    public class LocationCurve : Location
    {
        private Curve curve;
        internal LocationCurve(Curve curve) { this.curve = curve; }
        public Curve Curve
        {
            get => curve;
            set { var old = curve; owner?.Document?.Change(owner, "Location", () => curve = old); curve = value; }
        }
        internal override bool MoveBy(Transform transform) { Curve = curve.CreateTransformed(transform); return true; }
    }
}
