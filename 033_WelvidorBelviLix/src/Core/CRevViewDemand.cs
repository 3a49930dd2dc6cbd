/*
 * Tells whether the active view suits a command by checking, in turn, its view type, whether it is
 * 3D and whether it has a sketch plane. It stops at the first failing check and returns that
 * check's message.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The command needs an active view of one of the valid types, and possibly a 3D view or a
    /// work plane.
    /// </summary>
    public class CRevViewDemand : IRevEnvironmentDemand
    {
        public List<ViewType> validViewTypes { get; } = new List<ViewType>();

        public bool needs3D { get; set; }

        public bool needsWorkPlane { get; set; }

        public bool isMet(Document document, out string message)
        {
            message = null;
            View view = document.ActiveView;
            // An empty validViewTypes accepts any view type, but a missing active view always
            // fails, and in that case the message shows "none".
            if (view == null || (validViewTypes.Count != 0 && !validViewTypes.Contains(view.ViewType)))
            {
                message = CRevString.localStr(21032, "This command can't be used in the active view ("
                    + (view == null ? "none" : view.ViewType.ToString()) + "). Valid views: " + string.Join(", ", validViewTypes) + ".");
                return false;
            }
            if (needs3D && !(view is View3D))
            {
                message = CRevString.localStr(21034, "This command needs a 3D view. Activate a 3D view first.");
                return false;
            }
            // view can't be null here, since the first check returned for that case.
            if (needsWorkPlane && view.SketchPlane == null)
            {
                message = CRevString.localStr(21036, "This command needs a work plane in the active view. Set the work plane first.");
                return false;
            }
            return true;
        }
    }
}
