using System;
using Microsoft.Win32;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Small helpers shared by the add-ins.
    /// </summary>
    public static class StaticUtils
    {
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
    }
}
