// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.CableTrayConduitBase, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayConduitBase : MEPCurve
    {
        internal CableTrayConduitBase() : base(Domain.DomainCableTrayConduit) { }
        internal static T Make<T>(Document document, ElementId typeId, XYZ start, XYZ end, ElementId levelId, BuiltInCategory category) where T : CableTrayConduitBase, new()
        {
            var c = new T { typeId = typeId, levelId = levelId, category = document.Settings.Categories.get_Item(category) };
            c.Place(Line.CreateBound(start, end));
            return document.AddElement(c);
        }
    }
}
