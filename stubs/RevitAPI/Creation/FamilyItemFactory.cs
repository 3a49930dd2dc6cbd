// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Creation.FamilyItemFactory, written from the add-ins' calls.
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
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(Autodesk.Revit.DB.Document document) : base(document) { }
        /// <summary>
        /// All arguments are ignored and an empty Form is added; Revit builds the form's geometry
        /// from the profile and direction.
        /// </summary>
        public Autodesk.Revit.DB.Form NewExtrusionForm(bool isSolid, Autodesk.Revit.DB.ReferenceArray profile, Autodesk.Revit.DB.XYZ direction) => document.AddElement(new Autodesk.Revit.DB.Form());
    }
}
