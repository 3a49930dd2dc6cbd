using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace DrareRex
{
    public partial class SHPickObjects
    {
        /// <summary>The picked point in the model; null when the pick gave none.</summary>
        public static XYZ GetRealPointOnView(Document doc, XYZ pickPoint)
        {
            return pickPoint;
        }

        /// <summary>While the left button is held, the box being dragged follows the cursor.</summary>
        public static void PickMouseMoveEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bMouseDown)
                boxEndPt = System.Windows.Forms.Cursor.Position;
        }

        /// <summary>Several picks in the host model (and, with a link filter, in the links), after the preselected ones.</summary>
        public static IList<Reference> PickObjects(UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter, IList<Reference> inPreSelected)
        {
            UIDoc = uidoc;
            List<Reference> result = new List<Reference>(uidoc.Selection.PickObjects(ObjectType.Element, new PickMainSelectionFilter(inMainFilter), statusPrompt, inPreSelected ?? new List<Reference>()));
            return result;
        }
    }
}
