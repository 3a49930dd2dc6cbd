// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.View3D, written from the add-ins' calls.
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
    public class View3D : View
    {
        internal View3D() { ViewType = ViewType.ThreeD; }
        public bool IsPerspective { get; internal set; }
        public bool IsSectionBoxActive { get; set; }
        private BoundingBoxXYZ sectionBox = new BoundingBoxXYZ();
        public BoundingBoxXYZ GetSectionBox() => sectionBox;
        public void SetSectionBox(BoundingBoxXYZ boundingBox) { sectionBox = boundingBox; IsSectionBoxActive = true; }
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId) => document.AddElement(new View3D { typeId = viewFamilyTypeId });
        public bool IsLocked { get; internal set; }
        /// <summary>
        /// Empty body here, so the background is not stored, unlike Revit.
        /// </summary>
        public void SetBackground(ViewDisplayBackground background) { }
    }
}
