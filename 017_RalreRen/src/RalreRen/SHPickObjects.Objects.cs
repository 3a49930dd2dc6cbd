using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalreRen
{
    public partial class SHPickObjects
    {
        /// <summary>
        /// Picks several elements: those of the host model through the main filter, then those of linked
        /// models through the link filter.
        /// </summary>
        public static IList<Reference> PickObjects(UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter)
        {
            List<Reference> result = new List<Reference>(uidoc.Selection.PickObjects(ObjectType.Element, inMainFilter, statusPrompt));
            if (inLinkFilter != null)
            {
                result.AddRange(uidoc.Selection.PickObjects(ObjectType.LinkedElement, inLinkFilter, statusPrompt));
            }
            return result;
        }

        /// <summary>
        /// Follows the mouse while a pick runs, for the box selection.
        /// </summary>
        public static void PickMouseMoveEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MousePt = System.Windows.Forms.Cursor.Position;
        }
    }
}
