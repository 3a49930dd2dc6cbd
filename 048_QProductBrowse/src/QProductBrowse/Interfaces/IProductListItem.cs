using System.Drawing;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A product as an entry of a list, with its pictures.
    /// </summary>
    public interface IProductListItem : IProductItem
    {
        Image productImage { get; }

        Image previewImage { get; set; }
    }
}
