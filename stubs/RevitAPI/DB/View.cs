// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.View, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        internal readonly HashSet<ElementId> hidden = new HashSet<ElementId>();
        internal readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        internal View() { }
        public ViewType ViewType { get; internal set; } = ViewType.FloorPlan;
        public bool IsTemplate { get; internal set; }
        public int Scale { get; set; } = 100;
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ.Negate();
        public XYZ UpDirection { get; internal set; } = XYZ.BasisY;
        public XYZ RightDirection { get; internal set; } = XYZ.BasisX;
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public Level GenLevel => Document?.GetElement(levelId) as Level;
        public SketchPlane SketchPlane { get; set; }
        public DisplayStyle DisplayStyle { get; set; } = DisplayStyle.Wireframe;
        public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Coordination;
        public DetailLevel DetailLevel { get; set; } = DetailLevel.Coarse;
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public bool CanBePrinted => !IsTemplate;
        public bool IsAssemblyView => false;
        public void HideElements(ICollection<ElementId> elementIds) { foreach (var id in elementIds) hidden.Add(id); }
        public void UnhideElements(ICollection<ElementId> elementIds) { foreach (var id in elementIds) hidden.Remove(id); }
        public void SetCategoryHidden(ElementId categoryId, bool hide) { if (hide) hiddenCategories.Add(categoryId); else hiddenCategories.Remove(categoryId); }
        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);
        public ElementId Duplicate(ViewDuplicateOption duplicateOption) { var copy = (View)MemberwiseClone(); copy.Id = ElementId.InvalidElementId; copy.UniqueId = Guid.NewGuid().ToString(); return Document.AddElement(copy).Id; }
        public bool CanViewBeDuplicated(ViewDuplicateOption duplicateOption) => true;
    }
}
