// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit side of the horizontal crossing command.
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevHorizontalCrossingImp : CRevCrossingImp
    {
        public CRevHorizontalCrossingImp(UIDocument uiDocument) : base(uiDocument)
        {
        }

        protected override string crossingName => "Horizontal Crossing";
    }
}
