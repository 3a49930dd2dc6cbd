using RenriRix.Data;

namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// A product made in the catalogue's selection tool (a kitchen hood, a ventilation ceiling product):
    /// its maker and the product data it was built from. Exported and imported as JSON.
    /// </summary>
    public class SelectionToolProduct
    {
        public string ManufacturerName { get; set; }

        public ProductDataSet SelectionToolProductDatas { get; set; }
    }
}
