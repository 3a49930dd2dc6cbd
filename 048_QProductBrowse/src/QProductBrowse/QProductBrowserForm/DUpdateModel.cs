namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Writes an edited size dimension back to its search property.
    /// </summary>
    public delegate void DUpdateModel();
}
