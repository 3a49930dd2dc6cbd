/*
 * Reads install details of one product from the Windows registry. The two data-folder lookups try
 * the current user's key first and fall back to the local machine's. The version read and the
 * installed check use the local machine only. Each method opens its key, reads one string value,
 * closes what it opened and returns, so nothing is shared between calls and they can run in any
 * order.
 */
using Microsoft.Win32;

namespace CheckForUpdatesLib
{
    /// <summary>
    /// Reads where the BelviLix for AutoCAD install keeps its data from the registry, trying the
    /// current user before the local machine.
    /// </summary>
    public static class McAca
    {
        /// <summary>
        /// Returns the trimmed ProductDataBases value. The local machine key is read only when the
        /// current user value is missing or blank after trimming. The result is null when neither
        /// key holds the value, and can be an empty string when the local machine value is blank.
        /// </summary>
        public static string FindProductDataBasesPath()
        {
            string keyMcaca = @"Software\Welvidor Oy\BelviLix";
            RegistryKey hkeyCu = Registry.CurrentUser;
            RegistryKey productDataBasesKey = hkeyCu.OpenSubKey(keyMcaca);
            string productDataBasesPath = null;

            if (productDataBasesKey != null)
            {
                // The cast requires a string registry value; a value of another type throws
                // instead of being skipped.
                string productDataBasesPathCU = (string)productDataBasesKey.GetValue("ProductDataBases");

                if (productDataBasesPathCU != null)
                {
                    productDataBasesPath = productDataBasesPathCU.Trim();
                }

                productDataBasesKey.Close();
            }

            if (productDataBasesPath == null || productDataBasesPath.Equals(string.Empty))
            {
                keyMcaca = @"SOFTWARE\Welvidor Oy\BelviLix";
                RegistryKey hkeyLM = Registry.LocalMachine;
                productDataBasesKey = hkeyLM.OpenSubKey(keyMcaca);

                if (productDataBasesKey != null)
                {
                    string productDataBasesPathLM = (string)productDataBasesKey.GetValue("ProductDataBases");

                    if (productDataBasesPathLM != null)
                    {
                        productDataBasesPath = productDataBasesPathLM.Trim();
                    }

                    productDataBasesKey.Close();
                }

                hkeyLM.Close();
            }

            hkeyCu.Close();

            return productDataBasesPath;
        }

        /// <summary>
        /// Builds the symbols folder from LocalDataFolder. The trimmed value gets a trailing
        /// backslash if it lacks one, then 2DSymbols, so both C:\Data and C:\Data\ give
        /// C:\Data\2DSymbols. A blank value counts as missing and leads to the local machine key.
        /// Null comes back when neither key gives a usable folder.
        /// </summary>
        public static string Find2DSymbolsPath()
        {
            string keyMcaca = @"Software\Welvidor Oy\BelviLix";
            RegistryKey hkeyCu = Registry.CurrentUser;
            RegistryKey localDataFolderKey = hkeyCu.OpenSubKey(keyMcaca);
            string symbolsPath = null;

            if (localDataFolderKey != null)
            {
                string localDataFolder = (string)localDataFolderKey.GetValue("LocalDataFolder");

                if (localDataFolder != null)
                {
                    localDataFolder = localDataFolder.Trim();

                    if (!localDataFolder.Equals(string.Empty))
                    {
                        if (!localDataFolder.EndsWith(@"\"))
                        {
                            localDataFolder += @"\";
                        }

                        symbolsPath = localDataFolder + @"2DSymbols";
                    }
                }

                localDataFolderKey.Close();
            }

            if (symbolsPath == null)
            {
                keyMcaca = @"SOFTWARE\Welvidor Oy\BelviLix";
                RegistryKey hkeyLM = Registry.LocalMachine;
                localDataFolderKey = hkeyLM.OpenSubKey(keyMcaca);

                if (localDataFolderKey != null)
                {
                    string localDataFolder = (string)localDataFolderKey.GetValue("LocalDataFolder");

                    if (localDataFolder != null)
                    {
                        localDataFolder = localDataFolder.Trim();

                        if (!localDataFolder.Equals(string.Empty))
                        {
                            if (!localDataFolder.EndsWith(@"\"))
                            {
                                localDataFolder += @"\";
                            }

                            symbolsPath = localDataFolder + @"2DSymbols";
                        }
                    }

                    localDataFolderKey.Close();
                }

                hkeyLM.Close();
            }

            hkeyCu.Close();

            return symbolsPath;
        }

        /// <summary>
        /// Reads CurrentVersion from the local machine key only. Any present value counts as
        /// installed, except that a value whose first four characters parse to 2012 must equal
        /// 2012.11 after trimming. A missing key or value returns false.
        /// </summary>
        public static bool IsInstalled()
        {
            bool installed = false;

            string keyMcaca = @"SOFTWARE\Welvidor Oy\BelviLix";
            RegistryKey hkeyLM = Registry.LocalMachine;
            RegistryKey versionKey = hkeyLM.OpenSubKey(keyMcaca);

            if (versionKey != null)
            {
                string currentVersion = (string)versionKey.GetValue("CurrentVersion");

                if (currentVersion != null)
                {
                    // The value must begin with four digits: a shorter value or a non-digit start
                    // makes Substring or ToInt32 throw rather than return false.
                    if (System.Convert.ToInt32(currentVersion.Substring(0, 4)) == 2012)
                    {
                        currentVersion = currentVersion.Trim();
                        installed = currentVersion.Equals("2012.11");
                    }
                    else
                    {
                        installed = true;
                    }
                }

                versionKey.Close();
            }

            hkeyLM.Close();

            return installed;
        }

        /// <summary>
        /// Returns the raw, untrimmed CurrentVersion, or an empty string, never null, when the key
        /// or value is missing.
        /// </summary>
        public static string GetVersion()
        {
            string mcaVersion = string.Empty;

            string keyMcaca = @"SOFTWARE\Welvidor Oy\BelviLix";
            RegistryKey hkeyLM = Registry.LocalMachine;
            RegistryKey versionKey = hkeyLM.OpenSubKey(keyMcaca);

            if (versionKey != null)
            {
                mcaVersion = (string)versionKey.GetValue("CurrentVersion");

                if (mcaVersion == null)
                {
                    mcaVersion = string.Empty;
                }

                versionKey.Close();
            }

            hkeyLM.Close();

            return mcaVersion;
        }
    }
}
