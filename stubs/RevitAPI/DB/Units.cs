// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Units, written from the add-ins' calls.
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
    public class Units : APIObject
    {
        private readonly Dictionary<ForgeTypeId, FormatOptions> formats = new Dictionary<ForgeTypeId, FormatOptions>();
        public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }
        public UnitSystem UnitSystem { get; }
        /// <summary>
        /// A spec that was never set gives General here, whereas Revit's Units hold a unit-system
        /// default for every modifiable spec.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => formats.TryGetValue(specTypeId, out var f) ? f : new FormatOptions(UnitTypeId.General);
        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => formats[specTypeId] = options;
        public static bool IsModifiableSpec(ForgeTypeId specTypeId) => specTypeId != null && !specTypeId.Empty();
    }
}
