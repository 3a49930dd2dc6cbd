// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.CategoryNames, written from the add-ins' calls.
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
    internal static class CategoryNames
    {
        // "OST_DuctCurves" -> "Duct Curves": the display name is the enum name spelt out
        internal static string Of(BuiltInCategory c)
        {
            var s = c.ToString();
            if (s.StartsWith("OST_")) s = s.Substring(4);
            return System.Text.RegularExpressions.Regex.Replace(s, "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}
