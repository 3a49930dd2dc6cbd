using MagiQpdSrv;
using QProductBrowse.Interfaces;

namespace QProductBrowse
{
    /// <summary>
    /// How a node of the product tree is grouped: a manufacturer's products, generic or standard products.
    /// </summary>
    internal enum NodeCategory
    {
        Manufacturer = 0,
        Generic = 1,
        Standard = 2,
    }

    /// <summary>
    /// A node of the browser's product tree; a database node's category comes from its code.
    /// </summary>
    internal class CProductTreeNode : IProductBrowseItem
    {
        public CProductTreeNode(CProductSearchItem psi, bool isDatabase)
        {
            productItem = psi;
            category = !isDatabase ? NodeCategory.Manufacturer
                : string.Equals(psi.code, "GENERIC", System.StringComparison.OrdinalIgnoreCase) ? NodeCategory.Generic
                : string.Equals(psi.code, "STANDARD", System.StringComparison.OrdinalIgnoreCase) ? NodeCategory.Standard
                : NodeCategory.Manufacturer;
        }

        public CProductSearchItem productItem { get; }

        public NodeCategory category { get; }
    }
}
