/*
 * Looks up install data for a release year, optionally paired with a second year, in the registry.
 * Each public method turns the year strings into a key path, appending _r and the second year only
 * for release years after 2013, then reads one string value. The two path lookups go through
 * private helpers, tried first with the current user and then with the local machine.
 * FindCorrectMcRevVersionYear probes every key in a fixed year range to pick the year pair the
 * other methods take as input. No state is kept between calls.
 */
using Microsoft.Win32;

namespace CheckForUpdatesLib
{
    /// <summary>
    /// Registry lookups for BelviLix for Revit. From 2014 on, each pairing of release year and Revit
    /// year has its own key, such as "2015_r2016"; up to 2013 the key is the release year alone.
    /// </summary>
    public class McRev
    {
        /// <summary>
        /// The release year must be numeric, since ToInt32 throws otherwise. For 2015 and 2016 the
        /// key ends in 2015_r2016; for 2013 it ends in 2013 and the second year is ignored. The
        /// local machine is tried when the current user lookup gives null or an empty string.
        /// </summary>
        public static string FindProductDataBasesPath(string mcrevVersion, string revitVersion)
        {
            int mcrevVersionInt = System.Convert.ToInt32(mcrevVersion);


            string key = string.Empty;

            if (mcrevVersionInt > 2013)
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersion + "_r" + revitVersion;
            }
            else
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersion;
            }

            string databasesFolder = null;

            databasesFolder = FindDatabasePathFromRegistry(true, key);

            if (databasesFolder == null || databasesFolder.Equals(string.Empty))
            {
                databasesFolder = FindDatabasePathFromRegistry(false, key);
            }

            return databasesFolder;
        }

        /// <summary>
        /// Uses the same key choice and fallback as FindProductDataBasesPath; the release year is
        /// also passed on because the helper picks which value to read by it.
        /// </summary>
        public static string Find2DSymbolsPath(string mcrevVersionYear, string revitVersionYear)
        {
            int mcrevVersionInt = System.Convert.ToInt32(mcrevVersionYear);

            string key = string.Empty;

            if (mcrevVersionInt > 2013)
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersionYear + "_r" + revitVersionYear;
            }
            else
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersionYear;
            }

            string symbolsFolder = null;

            symbolsFolder = Find2DSymbolsPathFromRegistry(true, key, mcrevVersionInt);

            if (symbolsFolder == null || symbolsFolder.Equals(string.Empty))
            {
                symbolsFolder = Find2DSymbolsPathFromRegistry(false, key, mcrevVersionInt);
            }

            return symbolsFolder;
        }

        /// <summary>
        /// After 2013 an empty revitVersion returns false at once, without opening any key. For
        /// 2012 the CurrentVersion value must be exactly 2012.11 after trimming; for any other year
        /// a present value is enough.
        /// </summary>
        public static bool IsInstalled(string mcrevVersion, string revitVersion)
        {
            bool installed = false;

            string key = string.Empty;

            int mcrevVersionInt = System.Convert.ToInt32(mcrevVersion);

            if (mcrevVersionInt > 2013)
            {
                if (revitVersion == string.Empty)
                {
                    return false;
                }
                else
                {
                    key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersion + "_r" + revitVersion;
                }
            }
            else
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersion;
            }

            RegistryKey hkeyLM = Registry.LocalMachine;
            RegistryKey versionKey = hkeyLM.OpenSubKey(key);

            if (versionKey != null)
            {
                string currentVersion = (string)versionKey.GetValue("CurrentVersion");

                if (currentVersion != null)
                {
                    if (mcrevVersionInt == 2012)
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
        /// Probes, in ascending order in the local machine hive, every release year from 2012
        /// through 2026 and, for years after 2013, every paired year from 2013 through 2026. Each
        /// key holding a CurrentVersion value overwrites the ref values, so the last hit wins: with
        /// keys 2013, 2015_r2016 and 2015_r2017 the result is 2015 and 2017. A 2012 hit stops the
        /// scan at once, so later years are not seen. With no hit the release year is 2012 and
        /// revitVersionYear keeps the caller's value.
        /// </summary>
        public static void FindCorrectMcRevVersionYear(ref string mcrevVersionYear, ref string revitVersionYear)
        {
            mcrevVersionYear = "2012";

            int currentYearInt = System.Convert.ToInt32("2026");

            RegistryKey hkeyLM = Registry.LocalMachine;

            for (int year = 2012; year <= currentYearInt; year++)
            {
                string yearString = System.Convert.ToString(year);

                string key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + yearString;

                if (year > 2013)
                {
                    for (int i = 2013; i <= currentYearInt; i++)
                    {
                        key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + yearString + "_r" + i.ToString();

                        RegistryKey versionKey = hkeyLM.OpenSubKey(key);

                        if (versionKey != null)
                        {
                            string currentVersion = (string)versionKey.GetValue("CurrentVersion");

                            if (currentVersion != null)
                            {
                                mcrevVersionYear = yearString;
                                revitVersionYear = i.ToString();
                                versionKey.Close();
                            }
                        }
                    }
                }
                else
                {
                    RegistryKey versionKey = hkeyLM.OpenSubKey(key);

                    if (versionKey != null)
                    {
                        string currentVersion = (string)versionKey.GetValue("CurrentVersion");

                        if (currentVersion != null)
                        {
                            // A hit for 2012 or 2013 leaves revitVersionYear unchanged, as those
                            // keys carry no second year.
                            mcrevVersionYear = yearString;

                            if (mcrevVersionYear.Equals("2012"))
                            {
                                break;
                            }
                        }

                        versionKey.Close();
                    }
                }
            }

            hkeyLM.Close();
        }

        /// <summary>
        /// Returns the untrimmed CurrentVersion from the local machine key, or an empty string when
        /// the key or value is missing.
        /// </summary>
        public static string GetVersion(string mcrevVersionYear, string revitVersionYear)
        {
            string mcrVersion = string.Empty;

            string key = string.Empty;

            if (System.Convert.ToInt32(mcrevVersionYear) > 2013)
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersionYear + "_r" + revitVersionYear;
            }
            else
            {
                key = @"SOFTWARE\Welvidor Oy\BelviLix-RS\" + mcrevVersionYear;
            }

            RegistryKey hkeyLM = Registry.LocalMachine;
            RegistryKey versionKey = hkeyLM.OpenSubKey(key);

            if (versionKey != null)
            {
                mcrVersion = (string)versionKey.GetValue("CurrentVersion");

                if (mcrVersion == null)
                {
                    mcrVersion = string.Empty;
                }

                versionKey.Close();
            }

            hkeyLM.Close();

            return mcrVersion;
        }


        /// <summary>
        /// For release years after 2013, or when CurrentVersion is exactly 2013.11, reads
        /// SymbolFolder, trimmed and used as is. Otherwise builds LocalDataFolder, plus a backslash
        /// if needed, plus 2DSymbols. Returns null when the key or the chosen value is missing, and
        /// also when LocalDataFolder is blank.
        /// </summary>
        private static string Find2DSymbolsPathFromRegistry(bool useCurrentUser, string key, int mcrevVersionYearInt)
        {
            RegistryKey hkey = null;

            if (useCurrentUser)
            {
                hkey = Registry.CurrentUser;
            }
            else
            {
                hkey = Registry.LocalMachine;
            }

            RegistryKey symbolsFolderKey = hkey.OpenSubKey(key);
            string symbolsFolderPath = null;

            if (symbolsFolderKey != null)
            {
                string currentVersion = (string)symbolsFolderKey.GetValue("CurrentVersion");


                // The literal is on the left so a missing CurrentVersion compares false and falls
                // through to the LocalDataFolder branch instead of throwing.
                if (mcrevVersionYearInt > 2013 || "2013.11".Equals(currentVersion))
                {

                    string symbolsFolder = (string)symbolsFolderKey.GetValue("SymbolFolder");

                    if (symbolsFolder != null)
                    {
                        symbolsFolderPath = symbolsFolder.Trim();
                    }

                    symbolsFolderKey.Close();
                }
                else
                {
                    string symbolsFolder = (string)symbolsFolderKey.GetValue("LocalDataFolder");

                    if (symbolsFolder != null)
                    {
                        symbolsFolder = symbolsFolder.Trim();

                        if (!symbolsFolder.Equals(string.Empty))
                        {
                            if (!symbolsFolder.EndsWith(@"\"))
                            {
                                symbolsFolder += @"\";
                            }

                            symbolsFolderPath = symbolsFolder + @"2DSymbols";
                        }
                    }

                    symbolsFolderKey.Close();
                }
            }

            hkey.Close();

            return symbolsFolderPath;
        }

        /// <summary>
        /// Returns the trimmed ProductDataBases value from the chosen hive, or null when the key or
        /// value is missing; an empty result is possible and the caller treats it like null.
        /// </summary>
        private static string FindDatabasePathFromRegistry(bool useCurrentUser, string key)
        {
            RegistryKey hkey = null;

            if (useCurrentUser)
            {
                hkey = Registry.CurrentUser;
            }
            else
            {
                hkey = Registry.LocalMachine;
            }

            RegistryKey databasesFolderKey = hkey.OpenSubKey(key);
            string databasesFolderPath = null;

            if (databasesFolderKey != null)
            {
                string databasesFolder = (string)databasesFolderKey.GetValue("ProductDataBases");

                if (databasesFolder != null)
                {
                    databasesFolderPath = databasesFolder.Trim();
                }

                databasesFolderKey.Close();
            }

            hkey.Close();

            return databasesFolderPath;
        }
    }
}
