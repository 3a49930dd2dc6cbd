// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Categories, written from the add-ins' calls.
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
    public class Categories : CategoryNameMap
    {
        internal Categories()
        {
            // The category type here comes only from the enum name: a name containing Tags or
            // ending in Text gives an annotation category and everything else a model category,
            // while Revit gives each category its own type.
            foreach (BuiltInCategory c in Enum.GetValues(typeof(BuiltInCategory)))
                if (c != BuiltInCategory.INVALID && !map.ContainsKey(c.ToString()))
                    map[c.ToString()] = new Category(new ElementId(c), CategoryNames.Of(c), c.ToString().Contains("Tags") || c.ToString().EndsWith("Text") ? CategoryType.Annotation : CategoryType.Model);
        }
        public Category get_Item(BuiltInCategory categoryId)
        {
            var found = map.Values.FirstOrDefault(c => c.Id.Value == (long)categoryId);
            if (found != null || categoryId == BuiltInCategory.INVALID) return found;
            // a category the add-ins name only by its number (decompiled casts): it exists all the same
            return map[categoryId.ToString()] = new Category(new ElementId(categoryId), categoryId.ToString(), CategoryType.Model);
        }
        public new Category get_Item(string name) => map.Values.FirstOrDefault(c => c.Name == name) ?? base.get_Item(name);
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[BuiltInCategory categoryId] => get_Item(categoryId);
        public Category NewSubcategory(Category parentCategory, string name)
        {
            var c = new Category(new ElementId(100000 + parentCategory.SubCategories.Size + 1000 * (int)Math.Abs(parentCategory.Id.Value % 1000)), name, parentCategory.CategoryType) { Parent = parentCategory };
            parentCategory.SubCategories.Insert(name, c);
            return c;
        }
    }
}
