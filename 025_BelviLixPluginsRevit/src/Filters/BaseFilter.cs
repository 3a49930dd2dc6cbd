/*
 * A configurable selection filter whose constructor picks one of four criteria. These are a single
 * category, a category plus the model manufacturer, a category plus the magiPartTypeId value on
 * the family type, or membership in a category list. AllowElement dispatches on that criterion. A
 * null category, a non-family-instance where one is needed, a failed parameter read or any
 * exception rejects the element, and references are never allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.Filters
{
    public class BaseFilter : ISelectionFilter
    {
        private readonly BaseFilterCriteria criteria;
        /// <summary>
        /// The single-category constructors store their id as the only entry. The list constructor
        /// replaces this list with the caller's list, which is kept by reference and not copied.
        /// </summary>
        private readonly List<long> builtInCategories = new List<long>();
        private readonly string manufacturer = string.Empty;
        /// <summary>
        /// -1 marks that no part class id was given, and the part class check rejects every element
        /// while it stays -1.
        /// </summary>
        private readonly int partClassId = -1;
        
        public BaseFilter(int builtInCategory)
        {
            builtInCategories.Add(builtInCategory);
            criteria = BaseFilterCriteria.BuiltInCategory;
        }

        public BaseFilter(int builtInCategory, string manufacturer)
        {
            builtInCategories.Add(builtInCategory);
            this.manufacturer = manufacturer;
            criteria = BaseFilterCriteria.BuiltInCategoryAndManufacturer;
        }

        public BaseFilter(int builtInCategory, int partClassId)
        {
            builtInCategories.Add(builtInCategory);
            this.partClassId = partClassId;
            criteria = BaseFilterCriteria.BuiltInCategoryAndPartClassId;
        }

        public BaseFilter(List<long> builtInCategories)
        {
            this.builtInCategories = builtInCategories;
            criteria = BaseFilterCriteria.BuiltInCategoryList;
        }

        public bool AllowElement(Element element)
        {
            try
            {
                if (element == null || element.Category == null || element.Category.Id == null)
                {
                    return false;
                }

                FamilyInstance familyInstance;
                bool success;

                switch (this.criteria)
                {
                    case BaseFilterCriteria.BuiltInCategory:
                        return element.CategoryIdValue().Equals(this.builtInCategories.First());

                    case BaseFilterCriteria.BuiltInCategoryAndManufacturer:
                        // Besides the category test, an empty configured manufacturer rejects
                        // every element. Only an exact, case-sensitive match with a successfully
                        // read manufacturer passes.
                        if (!element.CategoryIdValue().Equals(this.builtInCategories.First()) || string.IsNullOrEmpty(this.manufacturer)) return false;
                        familyInstance = element as FamilyInstance;
                        if (familyInstance == null) return false;
                        string manufacturer = familyInstance.Symbol.GetModelManufacturer(out success);
                        return success && !string.IsNullOrEmpty(manufacturer) && manufacturer == this.manufacturer;

                    case BaseFilterCriteria.BuiltInCategoryAndPartClassId:
                        if (!element.CategoryIdValue().Equals(this.builtInCategories.First()) || this.partClassId == -1) return false;
                        familyInstance = element as FamilyInstance;
                        if (familyInstance == null) return false;
                        int classId = familyInstance.Symbol.GetNamedParameter("magiPartTypeId", out success);
                        return success && classId == this.partClassId;

                    case BaseFilterCriteria.BuiltInCategoryList:
                        // A category missing from the list breaks out of the switch and falls
                        // through to the final false.
                        if (this.builtInCategories.Contains(element.CategoryIdValue())) return true;
                        break;
                }
            }
            catch {}

            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return false;
        }
    }
}
