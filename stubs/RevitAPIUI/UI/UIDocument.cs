// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIDocument, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument : IDisposable
    {
        public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(this); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        internal UIApplication uiApplication;
        public UIApplication Application => uiApplication ?? (uiApplication = new UIApplication(Document.Application) { ActiveUIDocument = this });
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        public View ActiveGraphicalView => Document.ActiveView;
        public bool IsValidObject => true;
        public void RefreshActiveView() { }
        public void ShowElements(ElementId elementId) => StandInLog.Write("show elements: " + elementId);
        public void ShowElements(ICollection<ElementId> elementIds) => StandInLog.Write("show elements: " + string.Join(", ", elementIds));
        public void ShowElements(Element element) => ShowElements(element.Id);
        public IList<UIView> GetOpenUIViews() => Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView) };
        public void Dispose() { }
        public void UpdateAllOpenViews() { }
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol) => PromptForFamilyInstancePlacement(familySymbol, null);
        /// <summary>Places one instance at the next picked point (the runner's pick list), as the user would by clicking.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol, PromptForFamilyInstancePlacementOptions options)
        {
            var point = Selection.PickPoint("place " + familySymbol.Name);
            // Revit places the instance in a transaction of its own, as the user's click does
            using (var t = new Transaction(Document, "Place " + familySymbol.Name))
            {
                t.Start();
                // on the level of the plan it is placed in
                var level = ActiveView?.GenLevel;
                if (level != null) Document.Create.NewFamilyInstance(point, familySymbol, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                else Document.Create.NewFamilyInstance(point, familySymbol, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                t.Commit();
            }
        }
    }
}
