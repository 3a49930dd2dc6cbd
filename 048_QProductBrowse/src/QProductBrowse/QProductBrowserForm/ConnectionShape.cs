namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// The shape of a connection size filter.
    /// </summary>
    public enum ConnectionShape
    {
        None = 0,
        Round = 1,
        Rect = 2,
    }
}
