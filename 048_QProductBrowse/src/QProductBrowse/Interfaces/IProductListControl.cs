namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A control listing products.
    /// </summary>
    public interface IProductListControl
    {
    }
}
