// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Dimension, written from the add-ins' calls.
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
    public class Dimension : Element
    {
        internal Dimension() { }
        public Curve Curve { get; internal set; }
        public double? Value { get; internal set; }
        /// <summary>
        /// The stub gives the raw number in invariant culture, while Revit gives the value
        /// formatted with the document's units.
        /// </summary>
        public string ValueString => Value?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "";
        public DimensionType DimensionType => Document?.GetElement(typeId) as DimensionType;
        public ReferenceArray References { get; internal set; } = new ReferenceArray();
        public XYZ Origin => Curve?.Evaluate(0.5, true) ?? XYZ.Zero;
        public string Prefix { get; set; } = "";
        public string Suffix { get; set; } = "";
        public string ValueOverride { get; set; } = "";
        public XYZ TextPosition { get; set; }
    }
}
