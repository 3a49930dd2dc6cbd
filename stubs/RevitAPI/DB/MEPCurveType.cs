// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPCurveType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public class MEPCurveType : ElementType
    {
        internal MEPCurveType() { }
        public ConnectorProfileType Shape { get; internal set; } = ConnectorProfileType.Round;
        public double Roughness { get; set; }
        public RoutingPreferenceManager RoutingPreferenceManager { get; } = new RoutingPreferenceManager();
    }
}
