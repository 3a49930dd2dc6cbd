namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// A search property shown as a filter, with its values checked before a search.
    /// </summary>
    public interface ISearchPropertyModel
    {
        CSearchProperty SearchProp { get; set; }

        bool ValidateValues(out string error);

        void Reset();
    }
}
