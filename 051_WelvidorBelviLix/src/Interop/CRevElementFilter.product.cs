// BelviLix element and calculation layer (Welvidor.BelviLix): the element filter as the element providers' filter.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevElementFilter : IElementFilter
    {
        public bool AllowsElement(Element element) => AllowElement(element);
    }
}
