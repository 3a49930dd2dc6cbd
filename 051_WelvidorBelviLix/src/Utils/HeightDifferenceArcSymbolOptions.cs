using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.Interop;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// Holds the line style, the diameters by scale and the pin flag for a height-difference arc
    /// symbol. Only AngleRadians can change, and the constructor sets it to π, a half turn. A
    /// default-constructed struct has 0 and a null dictionary instead.
    /// </summary>
    public struct HeightDifferenceArcSymbolOptions
    {
        public HeightDifferenceArcSymbolOptions(ElementId lineStyle, IDictionary<int, double> diameterByScale, bool isPinned)
        {
            LineStyle = lineStyle;
            DiametersByScale = diameterByScale;
            IsPinned = isPinned;

            AngleRadians = Math.PI;
        }

        public ElementId LineStyle { get; }
        public IDictionary<int, double> DiametersByScale { get; }

        public bool IsPinned { get; }
        public double AngleRadians { get; set; }
    }
}
