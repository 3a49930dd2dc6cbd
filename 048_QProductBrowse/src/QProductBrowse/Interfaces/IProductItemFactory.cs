using System;
using MagiQpdSrv;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// Creates the browser's tree nodes and list entries for found products.
    /// </summary>
    public interface IProductItemFactory
    {
        void createProductBrowseItem(partClassId pcId, CProductSearchItem psi, Action<IProductBrowseItem> pushAction);

        IProductListItem createProductListItem(CProductSearchItem psi);
    }
}
