// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.View, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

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
        private ViewDisplayModel displayModel = new ViewDisplayModel();
        public ViewDisplayModel GetViewDisplayModel() => displayModel.Copy();
        public void SetViewDisplayModel(ViewDisplayModel model) => displayModel = model.Copy();
        public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Coordination;
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Coarse;
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public bool CanBePrinted => !IsTemplate;
        /// <summary>
        /// Always false here, whereas Revit reports true for assembly views.
        /// </summary>
        public bool IsAssemblyView => false;
        public void HideElements(ICollection<ElementId> elementIds) => SetHidden(elementIds, true);
        public void UnhideElements(ICollection<ElementId> elementIds) => SetHidden(elementIds, false);
        private void SetHidden(ICollection<ElementId> elementIds, bool hide)
        {
            var was = new HashSet<ElementId>(hidden);
            Document?.Change(this, (hide ? "hidden " : "unhidden ") + string.Join(", ", elementIds), () => { hidden.Clear(); hidden.UnionWith(was); });
            foreach (var id in elementIds) if (hide) hidden.Add(id); else hidden.Remove(id);
        }
        /// <summary>
        /// Unlike HideElements, this does not go through Document.Change, so a rolled-back
        /// transaction does not restore it as Revit would.
        /// </summary>
        public void SetCategoryHidden(ElementId categoryId, bool hide) { if (hide) hiddenCategories.Add(categoryId); else hiddenCategories.Remove(categoryId); }
        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);
        /// <summary>
        /// The duplicate option is ignored, and MemberwiseClone leaves the copy sharing this view's
        /// hidden sets and override dictionaries.
        /// </summary>
        public ElementId Duplicate(ViewDuplicateOption duplicateOption) { var copy = (View)MemberwiseClone(); copy.Id = ElementId.InvalidElementId; copy.UniqueId = Guid.NewGuid().ToString(); return Document.AddElement(copy).Id; }
        public bool CanViewBeDuplicated(ViewDuplicateOption duplicateOption) => true;
        /// <summary>
        /// Always false here, so temporary hide or isolate modes are never reported.
        /// </summary>
        public bool IsInTemporaryViewMode(TemporaryViewMode mode) => false;
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ();
        public bool CropBoxActive { get; set; }
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> filterOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly Dictionary<ElementId, bool> filterVisibility = new Dictionary<ElementId, bool>();
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> elementOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> categoryOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        public void AddFilter(ElementId filterElementId) { if (!filterOverrides.ContainsKey(filterElementId)) filterOverrides[filterElementId] = new OverrideGraphicSettings(); }
        public void RemoveFilter(ElementId filterElementId) { filterOverrides.Remove(filterElementId); filterVisibility.Remove(filterElementId); }
        public ICollection<ElementId> GetFilters() => filterOverrides.Keys.ToList();
        /// <summary>
        /// Revit throws when the filter is not applied to the view; this stub stores the overrides
        /// anyway.
        /// </summary>
        public void SetFilterOverrides(ElementId filterElementId, OverrideGraphicSettings overrideGraphicSettings) => filterOverrides[filterElementId] = overrideGraphicSettings;
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => filterOverrides.TryGetValue(filterElementId, out var o) ? o : new OverrideGraphicSettings();
        public void SetFilterVisibility(ElementId filterElementId, bool visibility) => filterVisibility[filterElementId] = visibility;
        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) => elementOverrides[elementId] = overrideGraphicSettings;
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => elementOverrides.TryGetValue(elementId, out var o) ? o : new OverrideGraphicSettings();
        public void SetCategoryOverrides(ElementId categoryId, OverrideGraphicSettings overrideGraphicSettings) => categoryOverrides[categoryId] = overrideGraphicSettings;
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => categoryOverrides.TryGetValue(categoryId, out var o) ? o : new OverrideGraphicSettings();
        public bool IsCategoryOverridable(ElementId categoryId) => true;
        internal override Parameter OwnParameter(BuiltInParameter parameterId)
            => parameterId == BuiltInParameter.MODEL_GRAPHICS_STYLE ? AddParameter("Visual Style", parameterId, StorageType.Integer, (int)DisplayStyle)
            : parameterId == BuiltInParameter.VIEW_DISCIPLINE ? AddParameter("Discipline", parameterId, StorageType.Integer, (int)Discipline) : null;
        public bool HasViewDiscipline() => ViewType != ViewType.DrawingSheet && ViewType != ViewType.Schedule;
        public bool HasDisplayStyle() => ViewType != ViewType.DrawingSheet && ViewType != ViewType.Schedule;
        public bool CanModifyDisplayStyle() => HasDisplayStyle() && ViewTemplateId == ElementId.InvalidElementId;
        public bool CanModifyViewDiscipline() => HasViewDiscipline() && ViewTemplateId == ElementId.InvalidElementId;
        internal ElementId primaryViewId = ElementId.InvalidElementId;
        public ElementId GetPrimaryViewId() => primaryViewId;
        public IList<ElementId> GetTemplateParameterIds() => parameters.Where(p => p.Definition.builtIn != BuiltInParameter.INVALID).Select(p => p.Id).ToList();
        public ICollection<ElementId> GetNonControlledTemplateParameterIds() => new List<ElementId>();
        /// <summary>
        /// Empty body: the set is not stored, and the getter above always returns an empty list,
        /// unlike Revit.
        /// </summary>
        public void SetNonControlledTemplateParameterIds(ICollection<ElementId> newSet) { }
        internal readonly List<ElementId> drawOrder = new List<ElementId>();
    }
}
