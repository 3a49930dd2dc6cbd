// BelviLix element and calculation layer (Welvidor.BelviLix): a box picked in the view, which also holds the user in the view until Esc.
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        public static PickedBox selectBox(UIDocument uiDocument, PickBoxStyle style) => uiDocument.Selection.PickBox(style);
    }
}
