// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Architecture.Room, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        internal Room() { }
        /// <summary>
        /// Bounding-box test, false without a box; Revit tests the room's actual volume.
        /// </summary>
        public bool IsPointInRoom(XYZ point) { var b = get_BoundingBox(null); return b != null && new Outline(b.Min, b.Max).Contains(point, 0); }
        public double UnboundedHeight { get; internal set; }
        public double Volume { get; internal set; }
    }
}
