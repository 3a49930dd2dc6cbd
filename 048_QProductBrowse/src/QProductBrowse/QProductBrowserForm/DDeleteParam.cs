namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Removes a search parameter from the search.
    /// </summary>
    public delegate void DDeleteParam(ISearchPropertyModel pModel);
}
