/*
 * Maps QPD attribute ids to names and CLR value types for the ids the controller knows. Names that
 * are not listed get ids at 20000 and up, handed out on first lookup and kept for the life of the
 * process. Lookups by name ignore case throughout. GetType feeds QbaseController's parsing, and
 * the complex-type helpers build array types from these entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Utils.QPD
{
    /// <summary>
    /// The QPD attribute ids the controller uses, with their names and value types. An attribute
    /// that is not listed gets a key from its name and is read as text.
    /// </summary>
    public static class eaid
    {
        public const short IdToDescription = 1;
        public const short IdToManufacturer = 1503;
        public const short IdToManufacturerArticleNumber = 1554;
        public const short IdToManufacturerCompName = 1200;
        public const short IdToManufacturerPackage = 1553;
        public const short IdToBrand = 1513;
        public const short IdToDeviceType = 1517;
        public const short IdToMarketArea = 1512;
        public const short IdToDataOwner = 1555;
        public const short IdToApprovalDate = 1504;
        public const short IdToPackageDescription = 11;
        public const short IdToSizingMode = 1150;
        public const short IdToAvailableSizeList = 1604;
        public const short IdToSizeList = 14;
        public const short IdToOwnerComp = 15;
        public const short IdToQModellNr_2012 = 1525;
        public const short IdToQModellNr_2013 = 1549;
        public const short IdToCadPaper = 18;
        public const short IdToRfaCadFile = 19;
        public const short IdToRectangles = 20;
        public const short IdToRectangleRange = 21;
        public const short IdToWeblink = 22;

        /// <summary>
        /// The first unlisted name gets 20000, the next 20001, and so on in order of first lookup.
        /// </summary>
        private const short FirstUnlistedKey = 20000;

        /// <summary>
        /// Each listed id maps to its name and value type. An id missing here is read as string by
        /// GetType.
        /// </summary>
        private static readonly Dictionary<short, Tuple<string, Type>> attributes = new Dictionary<short, Tuple<string, Type>>
        {
            { IdToDescription, Tuple.Create("Description", typeof(string)) },
            { IdToManufacturer, Tuple.Create("Manufacturer", typeof(string)) },
            { IdToManufacturerArticleNumber, Tuple.Create("ManufacturerArticleNumber", typeof(string)) },
            { IdToManufacturerCompName, Tuple.Create("ManufacturerCompName", typeof(string)) },
            { IdToManufacturerPackage, Tuple.Create("ManufacturerPackage", typeof(string)) },
            { IdToBrand, Tuple.Create("Brand", typeof(string)) },
            { IdToDeviceType, Tuple.Create("DeviceType", typeof(string)) },
            { IdToMarketArea, Tuple.Create("MarketArea", typeof(string)) },
            { IdToDataOwner, Tuple.Create("DataOwner", typeof(string)) },
            { IdToApprovalDate, Tuple.Create("ApprovalDate", typeof(string)) },
            { IdToPackageDescription, Tuple.Create("PackageDescription", typeof(string)) },
            { IdToSizingMode, Tuple.Create("SizingMode", typeof(short)) },
            { IdToAvailableSizeList, Tuple.Create("AvailableSizeList", typeof(string[])) },
            { IdToSizeList, Tuple.Create("SizeList", typeof(string[])) },
            { IdToOwnerComp, Tuple.Create("OwnerComp", typeof(int)) },
            { IdToQModellNr_2012, Tuple.Create("QModellNr_2012", typeof(string)) },
            { IdToQModellNr_2013, Tuple.Create("QModellNr_2013", typeof(string)) },
            { IdToCadPaper, Tuple.Create("CadPaper", typeof(string)) },
            { IdToRfaCadFile, Tuple.Create("RfaCadFile", typeof(string)) },
            { IdToRectangles, Tuple.Create("Rectangles", typeof(double[])) },
            { IdToRectangleRange, Tuple.Create("RectangleRange", typeof(double[])) },
            { IdToWeblink, Tuple.Create("qpdWeblink", typeof(string)) },
        };

        /// <summary>
        /// Unlisted names share one dictionary, guarded by locking it; the names ignore case.
        /// </summary>
        private static readonly Dictionary<string, short> unlisted = new Dictionary<string, short>(StringComparer.OrdinalIgnoreCase);

        public static string GetMCName(short id)
        {
            if (attributes.TryGetValue(id, out var attribute)) return attribute.Item1;
            // Reverse lookup over the unlisted names; an unknown id gives null.
            lock (unlisted) return unlisted.FirstOrDefault(kvp => kvp.Value == id).Key;
        }

        public static short GetMCKey(string name)
        {
            // Listed names win over unlisted ones and are found by a case-insensitive linear scan.
            foreach (var kvp in attributes)
                if (string.Equals(kvp.Value.Item1, name, StringComparison.OrdinalIgnoreCase)) return kvp.Key;
            lock (unlisted)
            {
                if (!unlisted.TryGetValue(name, out var key))
                    unlisted.Add(name, key = (short)(FirstUnlistedKey + unlisted.Count));
                return key;
            }
        }

        /// <summary>The listed names that start with the given one (e.g. all "Description" variants).</summary>
        public static List<string> GetMCNames(string name) =>
            attributes.Values.Select(a => a.Item1).Where(n => n.StartsWith(name, StringComparison.OrdinalIgnoreCase)).ToList();

        public static Type GetType(short id) => attributes.TryGetValue(id, out var attribute) ? attribute.Item2 : typeof(string);

        public static bool IsComplexType(string name) => TryGetComplexTypeForAttribute(name, false) != null;

        /// <summary>The type of a listed array attribute; null for simple and unlisted ones.</summary>
        public static Type TryGetComplexTypeForAttribute(string name, bool asArray)
        {
            // Calling GetMCKey here registers an unlisted name as a side effect.
            var type = GetType(GetMCKey(name));
            // For example, "Rectangles" gives double[]. "Description" gives string[] with asArray
            // and null without it. An unlisted name is typed string, so it follows the same rule.
            return type.IsArray ? type : (asArray ? type.MakeArrayType() : null);
        }

        /// <summary>The CLR type of a QPD complex type name ("double", "string"...), as an array when asked.</summary>
        public static Type TryGetComplexType(string typeName, bool asArray)
        {
            // The lookup ignores case and needs the framework type's own name. "double" finds
            // System.Double, but "int" finds nothing, because the type is Int32.
            var type = Type.GetType("System." + typeName, false, true);
            return type == null ? null : (asArray ? type.MakeArrayType() : type);
        }
    }
}
