// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Wall, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Wall : HostObject
    {
        internal Wall() { }
        public WallType WallType { get => Document?.GetElement(typeId) as WallType; set => ChangeTypeId(value.Id); }
        public double Width => WallType?.Width ?? 0;
        public bool Flipped { get; internal set; }
        public XYZ Orientation => (Location as LocationCurve)?.Curve is Line l ? XYZ.BasisZ.CrossProduct(l.Direction).Negate() : XYZ.BasisY;
        /// <summary>
        /// The structural flag is ignored here.
        /// </summary>
        public static Wall Create(Document document, Curve curve, ElementId levelId, bool structural)
        {
            var w = new Wall { levelId = levelId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Walls) };
            w.location = new LocationCurve(curve);
            return document.AddElement(w);
        }
        /// <summary>
        /// Always null, even for curtain walls, which in Revit return their grid.
        /// </summary>
        public CurtainGrid CurtainGrid => null;
    }
}
