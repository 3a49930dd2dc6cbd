// BelviLix element and calculation layer (Welvidor.BelviLix): the part class rule may take sewer parts for pipe parts.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
    public partial class CRevPartClassFilterRule
    {
        /// <summary>When set, a part of a sewer (sanitary) piping system passes as soon as the rule asks for any piping (3xx) part class.</summary>
        public bool compareSewerPartsAsPipeParts { get; set; }

        private static bool isSewerPart(CRevElement revElem) =>
            revElem.endConnectors.Any(c => (c.connector.MEPSystem as PipingSystem)?.SystemType == PipeSystemType.Sanitary);
    }
}
