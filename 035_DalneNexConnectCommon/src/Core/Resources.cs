namespace DalneNex.Connect.Common
{
    /// <summary>
    /// The user interface texts shared by the Connect modules.
    /// </summary>
    public static class Resources
    {
        public static string BrandedPageTitle => "Brands";
        public static string BrandedPageSearchLabel => "Search";
        public static string BrandedPageRecentlyUsedLabel => "Recently used";
        public static string BrandedPagePanelName => "Brands";
        public static string BrandedSearch => "Brand search";
        public static string BrandedSearchTooltip => "Search the products of a brand.";
    }
}
