// BelviLix element and calculation layer (Welvidor.BelviLix): a user symbol's source: its elements, origin and connection points.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUCSSymbolData
    {
        public CRevUCSSymbolData(List<Element> elements, XYZ origin, List<CRevQmdConnectionPoint> connectionPoints)
        {
            this.elements = elements;
            this.origin = origin;
            this.connectionPoints = connectionPoints;
        }

        public List<Element> elements { get; }

        public XYZ origin { get; }

        public List<CRevQmdConnectionPoint> connectionPoints { get; }
    }
}
