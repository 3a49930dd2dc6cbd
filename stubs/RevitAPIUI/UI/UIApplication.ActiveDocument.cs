// Stand-in for the Revit UI API (host program, not served): the active document of a Revit session, which every
// UIApplication of that session sees, as Revit's do (an add-in keeps its own UIApplication from start-up).
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        private static readonly ConditionalWeakTable<Application, Active> activeDocuments = new ConditionalWeakTable<Application, Active>();
        private UIDocument activeUIDocument;

        private sealed class Active
        {
            public UIDocument document;
        }

        private static UIDocument ActiveIn(Application application)
            => application != null && activeDocuments.TryGetValue(application, out var active) ? active.document : null;

        /// <summary>The document made the active one, its active view shown (Revit raises ViewActivated).</summary>
        internal UIDocument Activate(Document document)
        {
            Activate(new UIDocument(document) { uiApplication = this });
            ViewActivated?.Invoke(this, new Events.ViewActivatedEventArgs(document, null, document.ActiveView));
            return ActiveUIDocument;
        }

        private void Activate(UIDocument document)
        {
            activeUIDocument = document;
            if (Application != null && document != null)
                activeDocuments.GetOrCreateValue(Application).document = document;
        }
    }
}
