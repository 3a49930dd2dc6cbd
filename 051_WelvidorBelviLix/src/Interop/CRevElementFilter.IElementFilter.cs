// BelviLix element and calculation layer (Welvidor.BelviLix): the element filter as the element providers take it.
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevElementFilter : IElementFilter
    {
        public bool AllowsElement(Autodesk.Revit.DB.Element element) => AllowElement(element);
    }
}
