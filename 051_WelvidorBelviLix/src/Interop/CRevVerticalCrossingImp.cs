// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit side of the vertical crossing command.
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevVerticalCrossingImp : CRevCrossingImp
    {
        public CRevVerticalCrossingImp(UIDocument uiDocument) : base(uiDocument)
        {
        }

        protected override string crossingName => "Vertical Crossing";
    }
}
