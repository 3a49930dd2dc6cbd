using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// One size or type of a product: its id, selection flag ("1" selected, "0" not), user code,
    /// product codes per area and the geometry model parameters ("NAME=value" pairs separated by ';').
    /// </summary>
    public class ProductVariant
    {
        [XmlElement("id")]
        public string ID { get; set; }

        [XmlElement("selected")]
        public string Selected { get; set; } = "0";

        [XmlElement("user_code")]
        public string UserCode { get; set; }

        [XmlArray("product_codes")]
        [XmlArrayItem(ElementName = "product_code")]
        public List<ProductCode> ProductCodes { get; set; } = new List<ProductCode>();

        [XmlElement("geometry_model_params")]
        public string GeometryModelParams { get; set; } = string.Empty;

        /// <summary>The variant's product code for area "ALL", or null.</summary>
        public string GetProductCodeAll() => ProductCodes.Find(code => code.Area == "ALL")?.Value;

        /// <summary>
        /// Reads a whole-number parameter of the geometry model; false (and 0) when it is missing
        /// or not a number.
        /// </summary>
        public bool GetGeometryModelParameterValue(string name, out short value)
        {
            value = 0;
            var pair = (GeometryModelParams ?? string.Empty).Split(';')
                .Select(part => part.Split('='))
                .FirstOrDefault(part => part.Length == 2 && part[0].Trim() == name);
            return pair != null && short.TryParse(pair[1].Trim(), out value);
        }
    }
}
