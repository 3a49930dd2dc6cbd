// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPCurveType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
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
        public JunctionType PreferredJunctionType { get; set; } = JunctionType.Tee;
        public FamilySymbol Elbow { get; set; }
        public FamilySymbol Transition { get; set; }
        public FamilySymbol Union { get; set; }
        public FamilySymbol Tee { get; set; }
        public FamilySymbol Cross { get; set; }
        public FamilySymbol Takeoff { get; set; }
    }
}
