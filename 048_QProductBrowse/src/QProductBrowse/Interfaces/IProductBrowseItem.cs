using MagiQpdSrv;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A node of the browser's product tree.
    /// </summary>
    public interface IProductBrowseItem
    {
        CProductSearchItem productItem { get; }
    }
}
