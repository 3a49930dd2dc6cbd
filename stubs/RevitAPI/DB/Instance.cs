// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Instance, written from the add-ins' calls.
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
    /// <summary>
    /// Transforms use only the location point and rotation, without Revit's flips and mirroring.
    /// </summary>
    public class Instance : Element
    {
        internal Instance() { }
        public virtual Transform GetTransform()
        {
            if (Location is LocationPoint lp) { var t = Transform.CreateRotationAtPoint(XYZ.BasisZ, lp.Rotation, XYZ.Zero); t.Origin = lp.Point; return t; }
            return Transform.Identity;
        }
        public Transform GetTotalTransform() => GetTransform();
    }
}
