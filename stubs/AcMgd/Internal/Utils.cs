// Stand-in for the AutoCAD .NET API (host not available here): host internals the plug-in calls: focus and pickfirst selection.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        public static void SetFocusToDwgView() { }

        /// <summary>Makes the objects the pickfirst selection of the active document.</summary>
        public static void SelectObjects(ObjectId[] ids) =>
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.SetImpliedSelection(ids);
    }
}
