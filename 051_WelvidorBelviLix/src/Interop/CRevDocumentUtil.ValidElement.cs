// BelviLix element and calculation layer (Welvidor.BelviLix): whether an element id still names an element of the document.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevDocumentUtil
    {
        /// <summary>Whether the id names a valid element of the document.</summary>
        public static bool isValidElement(this Document document, ElementId id)
            => id != null && id != ElementId.InvalidElementId && document.GetElement(id)?.IsValidObject == true;
    }
}
