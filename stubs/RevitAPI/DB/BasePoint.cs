// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BasePoint, written from the add-ins' calls.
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
    public class BasePoint : Element
    {
        internal BasePoint() { }
        public bool IsShared { get; internal set; }
        public XYZ Position { get; internal set; } = XYZ.Zero;
        public XYZ SharedPosition { get; internal set; } = XYZ.Zero;
        /// <summary>
        /// Gives null when the document holds no base point, whereas every Revit project has one
        /// project base point and one survey point.
        /// </summary>
        public static BasePoint GetProjectBasePoint(Document document) => document.elements.Values.OfType<BasePoint>().FirstOrDefault(b => !b.IsShared);
        public static BasePoint GetSurveyPoint(Document document) => document.elements.Values.OfType<BasePoint>().FirstOrDefault(b => b.IsShared);
        public bool Clipped { get; set; }
    }
}
