// BelviLix element and calculation layer (Welvidor.BelviLix): a node of the tree of a project's products that the product dialogs show (categories, families, types).
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevProjectItem
    {
        private readonly List<CRevProjectItem> m_children = new List<CRevProjectItem>();

        public CRevProjectItem(long id, string name)
        {
            Id = id;
            this.name = name;
        }

        public long Id { get; }

        public string name { get; }

        public CRevProjectItem parent { get; private set; }

        public IReadOnlyList<CRevProjectItem> children => m_children;

        public CRevProjectItem root => parent == null ? this : parent.root;

        public void addChild(CRevProjectItem child)
        {
            child.parent = this;
            m_children.Add(child);
        }

        /// <summary>Adds to the list the product items under this node (itself included) whose family is named so.</summary>
        public void getProductsByname(List<CRevProjectItem> found, string familyName)
        {
            if (this is CRevProjectProductItem product && product.familyName == familyName) found.Add(this);
            foreach (var child in m_children) child.getProductsByname(found, familyName);
        }
    }
}
