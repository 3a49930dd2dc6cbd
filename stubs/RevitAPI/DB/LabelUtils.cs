// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LabelUtils, written from the add-ins' calls.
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
    /// Labels are spelt from enum names or from ForgeTypeId text between the first colon and first
    /// dash, not Revit's localized names, and symbol labels are not spelt at all.
    /// </summary>
    public static class LabelUtils
    {
        // labels are the names spelt out: "RBS_PIPE_DIAMETER_PARAM" -> "Rbs Pipe Diameter Param"
        private static string Spell(string s) => string.Join(" ", s.Split('_').Where(w => w.Length > 0).Select(w => w.Substring(0, 1).ToUpperInvariant() + w.Substring(1).ToLowerInvariant()));
        public static string GetLabelFor(BuiltInParameter parameter) => Spell(parameter.ToString());
        public static string GetLabelFor(BuiltInCategory category) => CategoryNames.Of(category);
        public static string GetLabelForGroup(ForgeTypeId groupTypeId) => Spell(groupTypeId.TypeId.Substring(groupTypeId.TypeId.IndexOf(':') + 1).Split('-')[0]);
        public static string GetLabelForSpec(ForgeTypeId specTypeId) => Spell(specTypeId.TypeId.Substring(specTypeId.TypeId.IndexOf(':') + 1).Split('-')[0]);
        public static string GetLabelForUnit(ForgeTypeId unitTypeId) => Spell(unitTypeId.TypeId.Substring(unitTypeId.TypeId.IndexOf(':') + 1).Split('-')[0]);
        public static string GetLabelForSymbol(ForgeTypeId symbolTypeId) => symbolTypeId.TypeId.Substring(symbolTypeId.TypeId.IndexOf(':') + 1).Split('-')[0];
    }
}
