// BelviLix element and calculation layer (Welvidor.BelviLix): the drafting elements a user symbol or assembly is made of, with the origin of its coordinate system.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUCSSymbolData
    {
        public CRevUCSSymbolData(List<Element> elements, XYZ origin)
        {
            this.elements = elements;
            this.origin = origin;
        }

        public List<Element> elements { get; }

        public XYZ origin { get; }
    }
}
