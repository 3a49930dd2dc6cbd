// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit side of the multi horizontal crossing command.
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevMultiHorizontalCrossingImp : CRevCrossingImp
    {
        public CRevMultiHorizontalCrossingImp(UIDocument uiDocument) : base(uiDocument)
        {
        }

        protected override string crossingName => "Multi Horizontal Crossing";
    }
}
