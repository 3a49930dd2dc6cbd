/*
 * Exposes one public static string field, which is not readonly and so can be reassigned.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace QuanoZo
{
    public class XMLCheckCommon
    {
        /// <summary>
        /// 常用厂家的的厂家标识码
        /// </summary>
        public static string CommonManufacturerCode = "BD02C52BE57846B1B4C0698DD7BB3084";
    }


}
