using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Tells the product list that another product (or size) was chosen.
    /// </summary>
    public delegate void DHandleProductChange(IProductItem pProductItem);
}
