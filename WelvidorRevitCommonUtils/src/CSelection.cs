/*
 * Collects allowed categories as integer ids, then asks the user to pick one element through a
 * private ISelectionFilter built on that set. addFilter calls must come before selectElement to
 * take effect, and with no categories at all any element may be picked.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Lets the user pick an element of the categories added; a cancelled pick gives null.
    /// </summary>
    public class CSelection
    {
        private readonly UIDocument uiDocument;
        private readonly HashSet<int> categories = new HashSet<int>();

        public CSelection(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        public void addFilter(BuiltInCategory category)
        {
            // BuiltInCategory values equal the integer ids of their categories, which lets
            // AllowElement compare them with Category.Id.IntegerValue.
            categories.Add((int)category);
        }

        public Element selectElement(string prompt)
        {
            try
            {
                var reference = uiDocument.Selection.PickObject(ObjectType.Element, new CategoryFilter(categories), prompt);
                return reference == null ? null : uiDocument.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Escape makes PickObject throw OperationCanceledException, which becomes null
                // here; other exceptions still reach the caller.
                return null;
            }
        }

        private class CategoryFilter : ISelectionFilter
        {
            private readonly HashSet<int> categories;

            public CategoryFilter(HashSet<int> categories)
            {
                this.categories = categories;
            }

            /// <summary>
            /// Elements without a category are refused whenever the set is not empty.
            /// </summary>
            public bool AllowElement(Element element) => categories.Count == 0 || (element.Category != null && categories.Contains(element.Category.Id.IntegerValue));

            public bool AllowReference(Reference reference, XYZ position) => true;
        }
    }
}
