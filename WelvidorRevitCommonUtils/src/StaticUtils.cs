using System;
using System.Linq;
using Autodesk.Revit.DB;
using Microsoft.Win32;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Small helpers shared by the add-ins.
    /// </summary>
    public static class StaticUtils
    {
        /// <summary>
        /// Reads a number written with a dot or a comma; false when the text is no number.
        /// </summary>
        public static bool StringToDouble(string text, ref double value)
        {
            if (double.TryParse(text?.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double read))
            {
                value = read;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a number with a dot, whatever the culture.
        /// </summary>
        public static string DoubleToString(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a text value from the registry ("HKEY_...\\path" and value name); false when it is absent.
        /// </summary>
        public static bool readStringFromRegistry(string keyName, string valueName, ref string value)
        {
            try
            {
                if (Registry.GetValue(keyName, valueName, null) is string text)
                {
                    value = text;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Removes the characters that a family (rfa) file name may not hold: those not allowed in
        /// file names and Revit's own reserved ones.
        /// </summary>
        public static void RemoveIllegalRfaCharacters(ref string name)
        {
            var illegal = System.IO.Path.GetInvalidFileNameChars().Concat(new[] { '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~', ':', '\\' }).ToArray();
            name = string.Concat(name.Split(illegal));
        }

        /// <summary>
        /// Removes the characters that Revit does not allow in element names (family and type names).
        /// </summary>
        public static void RemoveIllegalRevitCharacters(ref string name)
        {
            name = string.Concat(name.Split('{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~', ':', '\\'));
        }

        /// <summary>The user's temporary folder, ending with a separator.</summary>
        public static string getTempPath() => System.IO.Path.GetTempPath();

        /// <summary>
        /// Loads the family file into the document (needs an open transaction); the family of the
        /// category that was loaded, or null.
        /// </summary>
        public static Family loadFamilyFromDisk(Document document, BuiltInCategory category, string path)
        {
            if (!System.IO.File.Exists(path) || !document.LoadFamily(path, out Family family))
                return null;
            return family.FamilyCategory == null || family.FamilyCategory.Id.IntegerValue == (int)category ? family : null;
        }
    }
}
