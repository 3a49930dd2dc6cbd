using RenriRix.Constants;
using RenriRix.Data;
using System.Collections.Generic;
using System.Linq;

namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// The products of a ventilation ceiling as the catalogue returns them: one ceiling product per
    /// product data, its kind taken from the product's class.
    /// </summary>
    public class VentCeilingProductGroup
    {
        public VentCeilingProductGroup(ProductDataSet productDataSet, string manufacturerName)
        {
            ManufacturerName = manufacturerName;
            Products = (productDataSet?.ProductDataList ?? new List<ProductData>())
                .Select(p => new VentilationCeilingProduct
                {
                    ManufacturerName = manufacturerName,
                    ClassName = p.ClassName,
                    ProductType = p.ClassName == "dExtractType" ? CeilingProductType.ExtractDevice
                        : p.ClassName == "dSupplyType" ? CeilingProductType.SupplyDevice
                        : CeilingProductType.Other,
                    SelectionToolProductDatas = new ProductDataSet { ProductDataList = new List<ProductData> { p } }
                })
                .ToList();
        }

        public string ManufacturerName { get; }

        public List<VentilationCeilingProduct> Products { get; }
    }
}
