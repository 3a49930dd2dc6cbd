using System.Runtime.CompilerServices;

// The shared texts are for the branded page (036) and the module that shows it (043); internal, so
// that they do not stand beside each module's own Properties.Resources.
[assembly: InternalsVisibleTo("DalneNex.Connect.Common.TalleLor")]
[assembly: InternalsVisibleTo("DalneNexConnectRevitTalleLor")]

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// The user interface texts shared by the Connect modules.
    /// </summary>
    internal static class Resources
    {
        public static string BrandedPageTitle => "Brands";
        public static string BrandedPageSearchLabel => "Search";
        public static string BrandedPageRecentlyUsedLabel => "Recently used";
        public static string BrandedPagePanelName => "Brands";
        public static string BrandedSearch => "Brand search";
        public static string BrandedSearchTooltip => "Search the products of a brand.";
    }
}
