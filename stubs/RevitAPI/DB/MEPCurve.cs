// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPCurve, written from the add-ins' calls.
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
    public class MEPCurve : HostObject
    {
        internal MEPCurve(Domain domain) { this.domain = domain; connectors = new ConnectorManager(this); }
        internal readonly Domain domain;
        internal readonly ConnectorManager connectors;
        public ConnectorManager ConnectorManager => connectors;
        public MEPSystem MEPSystem => connectors.list.Select(c => c.MEPSystem).FirstOrDefault(s => s != null);
        public Level ReferenceLevel { get => Document?.GetElement(levelId) as Level; set => levelId = value?.Id ?? ElementId.InvalidElementId; }
        // each kind of MEP curve keeps its sizes in its own built-in parameters
        private BuiltInParameter DiameterParameter => domain == Domain.DomainPiping ? BuiltInParameter.RBS_PIPE_DIAMETER_PARAM : domain == Domain.DomainCableTrayConduit ? BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM : BuiltInParameter.RBS_CURVE_DIAMETER_PARAM;
        private BuiltInParameter WidthParameter => domain == Domain.DomainCableTrayConduit ? BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM : BuiltInParameter.RBS_CURVE_WIDTH_PARAM;
        private BuiltInParameter HeightParameter => domain == Domain.DomainCableTrayConduit ? BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM : BuiltInParameter.RBS_CURVE_HEIGHT_PARAM;
        public double Diameter { get => Value(DiameterParameter); set => Set(DiameterParameter, value); }
        public double Width { get => Value(WidthParameter); set => Set(WidthParameter, value); }
        public double Height { get => Value(HeightParameter); set => Set(HeightParameter, value); }
        internal double Value(BuiltInParameter p) => get_Parameter(p)?.AsDouble() ?? 0;
        internal void Set(BuiltInParameter p, double value) { EnsureParameter(p, StorageType.Double).Set(value); SizeConnectors(); }
        /// <summary>The curve's connectors take its size.</summary>
        private void SizeConnectors() { foreach (var c in connectors.list) { c.Radius = Diameter / 2; c.Width = Width; c.Height = Height; } }
        /// <summary>The size parameters a new curve of its type's profile has: a diameter when round, else width and height.</summary>
        internal void EnsureSizeParameters()
        {
            if (((Document?.GetElement(typeId) as MEPCurveType)?.Shape ?? ConnectorProfileType.Round) == ConnectorProfileType.Round) EnsureParameter(DiameterParameter, StorageType.Double);
            else { EnsureParameter(WidthParameter, StorageType.Double); EnsureParameter(HeightParameter, StorageType.Double); }
        }
        /// <summary>Places the curve and its two end connectors.</summary>
        internal void Place(Curve curve)
        {
            location = new LocationCurve(curve) { owner = this };
            if (connectors.list.Count == 0)
            {
                var dir = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
                connectors.Add(domain, curve.GetEndPoint(0), dir.Negate());
                connectors.Add(domain, curve.GetEndPoint(1), dir);
                SizeConnectors();
            }
        }
    }
}
