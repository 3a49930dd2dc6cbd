using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace CalleRia
{
    /// <summary>
    /// The modify tools' picks. With a host and a link filter one element may come from the model or a linked model
    /// (RalreRen's picker); with one filter the pick stays in that model. A cancel reaches the caller as Revit's
    /// OperationCanceledException.
    /// </summary>
    public static class InteractionManager
    {
        public static Reference PickObjectExt(UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter, bool canUndo)
        {
            if (inMainFilter != null && inLinkFilter != null)
                return RalreRen.SHPickObjects.PickObject(uidoc, statusPrompt, inMainFilter, inLinkFilter);
            if (inMainFilter != null)
                return uidoc.Selection.PickObject(ObjectType.Element, inMainFilter, statusPrompt);
            if (inLinkFilter != null)
                return uidoc.Selection.PickObject(ObjectType.LinkedElement, inLinkFilter, statusPrompt);
            return uidoc.Selection.PickObject(ObjectType.Element, statusPrompt);
        }

        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected, bool canUndo)
            => selection.PickObjects(objectType, selectionFilter, statusPrompt, pPreSelected);
    }
}
