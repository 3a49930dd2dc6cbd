// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BoundingBoxXYZ, written from the add-ins' calls.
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
    public class BoundingBoxXYZ : APIObject
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; Transform = Transform.Identity; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; }
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// Always true here for every bound and dimension, while Revit reports each bound's own
        /// enabled flag, which can be false.
        /// </summary>
        public bool get_MinEnabled(int dimension) => true;
        public bool get_MaxEnabled(int dimension) => true;
        public bool get_BoundEnabled(int bound, int dimension) => true;
    }
}
