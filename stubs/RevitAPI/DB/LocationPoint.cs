// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LocationPoint, written from the add-ins' calls.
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
    public class LocationPoint : Location
    {
        private XYZ point;
        internal LocationPoint(XYZ point, double rotation) { this.point = point; Rotation = rotation; }
        public XYZ Point
        {
            get => point;
            set { var old = point; owner?.Document?.Change(owner, "Location", () => point = old); point = value; }
        }
        public double Rotation { get; internal set; }
        internal override bool MoveBy(Transform transform) { Point = transform.OfPoint(point); return true; }
    }
}
