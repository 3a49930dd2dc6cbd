// BelviLix element and calculation layer (Welvidor.BelviLix): an element's part class as a curve or as a fitting.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        /// <summary>The part class of a curve (pipe, duct, cable tray, conduit) from its type; 0 for any other element.</summary>
        public int curvePartType => element is MEPCurve ? System.Math.Max(0, PartTypeQpd) : 0;

        /// <summary>The part class of a fitting or other product from its type; 0 for a curve.</summary>
        public int fittingPartType => element is MEPCurve ? 0 : System.Math.Max(0, PartTypeQpd);
    }
}
