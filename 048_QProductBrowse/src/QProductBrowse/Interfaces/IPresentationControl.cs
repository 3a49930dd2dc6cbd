namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A control presenting the selected product.
    /// </summary>
    public interface IPresentationControl
    {
    }
}
