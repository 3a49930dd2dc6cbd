// BelviLix element and calculation layer (Welvidor.BelviLix): builds the product tree of the given categories: a node per category, under it the items made of the category's elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract class CRevProjectProductItemFactory
    {
        protected readonly Document m_document;

        protected readonly FamilyTreeManager familyTreeManager = new FamilyTreeManager();

        protected CRevProjectProductItemFactory(Document document)
        {
            m_document = document;
        }

        /// <summary>One node per category that has products; categories are built-in category ids.</summary>
        public List<CRevProjectItem> createProductTree(List<int> categoryIds)
        {
            var tree = new List<CRevProjectItem>();
            foreach (var id in categoryIds)
            {
                var category = (BuiltInCategory)id;
                var node = createCategoryItem(id, Category.GetCategory(m_document, category)?.Name);
                foreach (var element in fetchElementsOfCategory(category))
                {
                    var item = createProductItem(element);
                    if (item != null) node.addChild(item);
                }
                if (node.children.Count > 0) tree.Add(node);
            }
            return tree;
        }

        protected virtual CRevProjectCategoryItem createCategoryItem(long id, string name)
            => string.IsNullOrEmpty(name) ? new CRevProjectCategoryItem(id) : new CRevProjectCategoryItem(id, name);

        /// <summary>A family becomes a node with its types under it.</summary>
        protected virtual CRevProjectItem createProductItem(Element element)
        {
            if (!(element is Family family)) return null;
            var node = new CRevProjectCategoryItem(family.Id.Value, family.Name);
            foreach (var product in createGroupedProducts(family)) node.addChild(product);
            return node.children.Count > 0 ? node : null;
        }

        /// <summary>The types of a family as product items.</summary>
        protected virtual List<CRevProjectProductItem> createGroupedProducts(Element element)
            => !(element is Family family) ? new List<CRevProjectProductItem>()
                : family.GetFamilySymbolIds().Select(id => m_document.GetElement(id)).OfType<FamilySymbol>().Select(s => new CRevProjectProductItem(s)).ToList();

        protected virtual List<Element> fetchElementsOfCategory(BuiltInCategory category) => familyTreeManager.Families(m_document, category).Cast<Element>().ToList();
    }
}
