// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorElement, written from the add-ins' calls.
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
    public partial class ConnectorElement : Element
    {
        internal ConnectorElement() { }
        public Domain Domain { get; internal set; }
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ Direction { get; internal set; } = XYZ.BasisZ;
        public ConnectorProfileType Shape { get; internal set; }
        public MEPSystemClassification SystemClassification { get; set; }
    }
}
