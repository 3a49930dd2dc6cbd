// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FabricationPart, written from the add-ins' calls.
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
    /// Dimensions come from a name-to-value table, an unknown one reading 0; a part counts as
    /// straight when its location is a curve.
    /// </summary>
    public class FabricationPart : Element
    {
        internal FabricationPart() { connectors = new ConnectorManager(this); }
        internal readonly ConnectorManager connectors;
        public ConnectorManager ConnectorManager => connectors;
        public ConnectorDomainType DomainType { get; internal set; }
        public bool IsAStraight() => Location is LocationCurve;
        public bool HasInsulation => InsulationThickness > 0;
        public double InsulationThickness { get; set; }
        internal readonly Dictionary<string, double> dimensions = new Dictionary<string, double>();
        public IList<FabricationDimensionDefinition> GetDimensions() => dimensions.Keys.Select(k => new FabricationDimensionDefinition(k)).ToList();
        public double GetDimensionValue(FabricationDimensionDefinition dimension) => dimensions.TryGetValue(dimension.Name, out var v) ? v : 0;
    }
}
