/*
 * Base for rubber-band preview items: each keeps the Revit document and implements reacting to a
 * new mouse position with suffix text, and to stopping.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.GUI;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public abstract class MagiRubberDrawBase
    {
        public MagiRubberDrawBase(Document doc) {
            RevitDocument = doc;
        }

        protected Document RevitDocument { get; set; }

        public abstract void OnRubberUpdatePosition(XYZ mousePos, string suffixText);
        public abstract void OnRubberStop();
    }
}
