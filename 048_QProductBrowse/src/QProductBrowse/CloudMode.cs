namespace QProductBrowse
{
    /// <summary>
    /// Where the browser finds products: the local content, the cloud database, or the web catalogue.
    /// </summary>
    public enum CloudMode
    {
        MeldaBexOnly = 0,
        Cloud = 1,
        DalneNex = 2,
    }
}
