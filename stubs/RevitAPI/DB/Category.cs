// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Category, written from the add-ins' calls.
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
    public class Category : APIObject
    {
        internal Category(ElementId id, string name, CategoryType type) { Id = id; Name = name; CategoryType = type; }
        public ElementId Id { get; }
        public string Name { get; set; }
        public CategoryType CategoryType { get; }
        public Category Parent { get; internal set; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public bool AllowsBoundParameters => CategoryType == CategoryType.Model;
        public bool CanAddSubcategory => true;
        /// <summary>
        /// Always false here, while in Revit some categories, such as walls, are cuttable.
        /// </summary>
        public bool IsCuttable => false;
        public bool HasMaterialQuantities => CategoryType == CategoryType.Model;
        public Color LineColor { get; set; } = new Color(0, 0, 0);
        public BuiltInCategory BuiltInCategory => (BuiltInCategory)Id.Value;
        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.Settings.Categories.get_Item(categoryId);
        public static Category GetCategory(Document document, ElementId categoryId) => document.Settings.Categories.Cast<Category>().FirstOrDefault(c => c.Id == categoryId);
        public bool get_Visible(View view) => !view.hiddenCategories.Contains(Id);
        /// <summary>
        /// Always null here, while Revit returns the category's projection or cut graphics style.
        /// </summary>
        public GraphicsStyle GetGraphicsStyle(GraphicsStyleType graphicsStyleType) => null;
        private readonly Dictionary<GraphicsStyleType, int> lineWeights = new Dictionary<GraphicsStyleType, int>();
        private readonly Dictionary<GraphicsStyleType, ElementId> linePatterns = new Dictionary<GraphicsStyleType, ElementId>();
        public void SetLineWeight(int lineWeight, GraphicsStyleType graphicsStyleType) => lineWeights[graphicsStyleType] = lineWeight;
        public void SetLinePatternId(ElementId linePatternId, GraphicsStyleType graphicsStyleType) => linePatterns[graphicsStyleType] = linePatternId;
        internal readonly HashSet<ElementId> hiddenIn = new HashSet<ElementId>();
        public void set_Visible(View view, bool visible) => view.SetCategoryHidden(Id, !visible);
        /// <summary>
        /// Always true here, while Revit reports false for categories whose visibility cannot be
        /// changed in the view.
        /// </summary>
        public bool get_AllowsVisibilityControl(View view) => true;
    }
}
