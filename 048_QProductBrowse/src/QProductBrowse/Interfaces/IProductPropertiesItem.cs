using System.Collections.Generic;
using QProductProperties;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// A product whose properties are shown: what it offers and its sizes.
    /// </summary>
    internal interface IProductPropertiesItem : IProductItem, IProcessProduct
    {
        bool hasWebLink { get; }

        bool hasDesignSoftware { get; }

        bool hasProperties { get; }

        List<CPropertySizeListITem> sizes { get; }
    }
}
