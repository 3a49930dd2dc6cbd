namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// A view to create: its name, and whether a view of that name already stands in the document.
    /// </summary>
    public class ResultInfo
    {
        public string Name { get; set; }

        public bool IsRepeat { get; set; }
    }
}
