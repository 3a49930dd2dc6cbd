using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm;

namespace QProductProperties
{
    /// <summary>
    /// A size of the properties dialog's size list (a product list entry).
    /// </summary>
    internal class CSizeListItem : CProductListItem
    {
        public CSizeListItem(CProductSearchItem psi) : base(psi) { }
    }
}
