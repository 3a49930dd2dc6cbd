/*
 * Declares three browse operations, for products, product properties and custom pages, each taking
 * its own argument interface.
 */
namespace RenriRix.Interfaces
{
    public interface IDalneNexBrowserClient
    {
        IProductData BrowseProducts(IDalneNexSearchProductsArgs args);

        IPropertiesResult BrowseProperties(IDalneNexProductPropertiesArgs args);

        ICustomResult BrowseCustom(IDalneNexCustomBrowseArgs args);
    }
}
