/*
 * Holds one public static manufacturer code string that other code reads.
 */
using System.Xml.Serialization;

namespace CloudData
{
    public class XMLCheckCommon
    {
        public XMLCheckCommon() { }
        public static string CommonManufacturerCode = "BD02C52BE57846B1B4C0698DD7BB3084";
    }
}
