using MagiQpdSrv;
using QProductBrowse.Common;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A product (family or size) of the browser with its operation points.
    /// </summary>
    public interface IProductItem
    {
        CProductSearchItem productItem { get; }

        CProductProcessInfo processInfo { get; }

        void copyFrom(IProductItem pi);
    }
}
