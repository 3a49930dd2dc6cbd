using System.Linq;
using RenriRix.Enums;
using RenriRix.Handlers;
using RenriRix.Interfaces;
using RenriRix.Results;

namespace RenriRix
{
    /// <summary>
    /// The web catalogue as the product browsers of the desktop plug-ins call it: each call turns
    /// the host's arguments into connection info and browses.
    /// </summary>
    public class DalneNexBrowserCtrl : IDalneNexBrowserClient
    {
        private DalneNexBrowserCtrl() { }

        public static DalneNexBrowserCtrl Instance { get; } = new DalneNexBrowserCtrl();

        /// <summary>The product picked in the catalogue (its streams fetched and finalized); null when none was.</summary>
        public IProductData BrowseProducts(IDalneNexSearchProductsArgs args)
        {
            var result = BrowserManager.Instance.Browse(ArgsHandler.ToDalneNexConnectionInfo(args));
            return result != null && result.HasProductDatas ? result.ProductDataSet.ProductDataList.First() : null;
        }

        public IPropertiesResult BrowseProperties(IDalneNexProductPropertiesArgs args) =>
            new PropertiesResult { Success = BrowserManager.Instance.Browse(ArgsHandler.ToDalneNexConnectionInfo(args))?.Type == BrowseResultType.Success };

        public ICustomResult BrowseCustom(IDalneNexCustomBrowseArgs args) =>
            new CustomResult { Success = BrowserManager.Instance.Browse(ArgsHandler.ToDalneNexConnectionInfo(args))?.Type == BrowseResultType.Success };
    }
}
