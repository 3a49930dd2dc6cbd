// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit side of the multi vertical crossing command.
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevMultiVerticalCrossingImp : CRevCrossingImp
    {
        public CRevMultiVerticalCrossingImp(UIDocument uiDocument) : base(uiDocument)
        {
        }

        protected override string crossingName => "Multi Vertical Crossing";
    }
}
