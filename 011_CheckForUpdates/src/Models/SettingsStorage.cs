/*
 * Reads and writes per-user settings for the update checker in the current user's registry hive.
 * Every property goes through ReadRegistryObject and WriteRegistryObject. Boolean flags are stored
 * as strings, read back with Convert.ToBoolean and default to true when missing, while path and
 * server strings come back null when absent. Discipline flags live in their own subkey, and three
 * more subkeys hold the per-program flags and download paths for the A, B and R sets.
 * UsedDisciplines turns the discipline flags into the list of names that the update comparers
 * receive.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace CheckForUpdates.Models
{
    /// <summary>
    /// Storage of program settings
    /// </summary>
    public class SettingsStorage
    {
        /// <summary>
        /// Discipline flag. A missing value or a missing subkey both give true, so a profile with
        /// nothing stored has every discipline enabled.
        /// </summary>
        public bool Ventilation
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "Ventilation");
                if (msg == null)
                {
                    msg = "true";
                }
                // Convert.ToBoolean accepts "True" or "False" in any letter case, so values
                // written by the setter parse back. Any other stored text throws FormatException
                // here, and the getter does not catch it.
                return Convert.ToBoolean(msg);
            }
            set
            {
                // SetValue with a bool stores it as a string value through ToString, as "True" or
                // "False", which ReadRegistryObject can then read back as a string.
                WriteRegistryObject(SubKeyDisciplines, "Ventilation", value);
            }
        }

        /// <summary>
        /// Stored as its own value under the discipline subkey. The value name is the same text
        /// that UsedDisciplines adds to its list, so the two have to stay in step if either is
        /// renamed.
        /// </summary>
        public bool HeatingAndPiping
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "HeatingAndPiping");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "HeatingAndPiping", value);
            }
        }

        /// <summary>
        /// Each discipline getter reads the registry on every access and nothing is cached, so a
        /// change written elsewhere shows up on the next read.
        /// </summary>
        public bool Sprinklers
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "Sprinklers");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "Sprinklers", value);
            }
        }

        public bool Sewerage
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "Sewerage");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "Sewerage", value);
            }
        }

        /// <summary>
        /// Same read, default and write pattern as the other discipline flags; only the value name
        /// differs.
        /// </summary>
        public bool Electrical
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "Electrical");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "Electrical", value);
            }
        }

        public bool TeleData
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "TeleData");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "TeleData", value);
            }
        }

        /// <summary>
        /// Switching this off with the setter drops "BuildingAutomation" from UsedDisciplines on
        /// its next call, which changes the Disciplines list that both update checks hand to their
        /// comparers.
        /// </summary>
        public bool BuildingAutomation
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "BuildingAutomation");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "BuildingAutomation", value);
            }
        }

        public bool Room
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "Room");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "Room", value);
            }
        }

        /// <summary>
        /// Disciplines past the first eight follow the same rules; a missing value still counts as
        /// enabled.
        /// </summary>
        public bool SystemDesigner
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "SystemDesigner");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "SystemDesigner", value);
            }
        }

        public bool CircuitDesigner
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyDisciplines, "CircuitDesigner");
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyDisciplines, "CircuitDesigner", value);
            }
        }

        // A.C.A.
        public bool ProductDatabasesA
        {
            // Flags for the A set are stored under the MCA subkey with value names ending in A.
            // Like the discipline flags, they read as true when the value is missing.
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, KeyProductDatabasesA);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMca, KeyProductDatabasesA, value);
            }
        }

        public bool TwoDDrawingSymbolsA
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, Key2dDrawingSymbolsA);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMca, Key2dDrawingSymbolsA, value);
            }
        }

        /// <summary>
        /// Only the flag is stored here; the matching download folder is kept separately in
        /// LocalizationsDowloadPathA.
        /// </summary>
        public bool LocalizationsA
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, KeyLocalizationsA);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMca, KeyLocalizationsA, value);
            }
        }

        public bool BelviLixsA
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, KeyBelviLixsA);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMca, KeyBelviLixsA, value);
            }
        }

        /// <summary>
        /// Download path strings have no default. A missing value, a missing subkey or a value that
        /// is not a string all return null, so callers have to handle null.
        /// </summary>
        public string BelviLixsDowloadPathA
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, KeyBelviLixsDownloadPathA);
                return msg;
            }
            set
            {
                // The setter ignores the result of WriteRegistryObject; if the write fails, the
                // stored value stays as it was.
                WriteRegistryObject(SubKeyMca, KeyBelviLixsDownloadPathA, value);
            }
        }

        public string LocalizationsDowloadPathA
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMca, KeyLocalizationsDownloadPathA);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyMca, KeyLocalizationsDownloadPathA, value);
            }
        }



        // B.C.A.
        public bool ProductDatabasesB
        {
            // Flags for the B set are stored under the MCB subkey with value names ending in B,
            // and they also default to true.
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, KeyProductDatabasesB);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, KeyProductDatabasesB, value);
            }
        }

        public bool TwoDDrawingSymbolsB
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, Key2dDrawingSymbolsB);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, Key2dDrawingSymbolsB, value);
            }
        }

        public bool LocalizationsB
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, KeyLocalizationsB);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, KeyLocalizationsB, value);
            }
        }

        public bool BelviLixsB
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, KeyBelviLixsB);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, KeyBelviLixsB, value);
            }
        }

        /// <summary>
        /// B set path, stored as a string; it reads as null when it was never written.
        /// </summary>
        public string BelviLixsDowloadPathB
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, KeyBelviLixsDownloadPathB);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, KeyBelviLixsDownloadPathB, value);
            }
        }

        public string LocalizationsDowloadPathB
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcb, KeyLocalizationsDownloadPathB);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyMcb, KeyLocalizationsDownloadPathB, value);
            }
        }


        // R.V.T.
        public bool ProductDatabasesR
        {
            // Flags for the R set are stored under the MCR subkey with value names ending in R,
            // with the same default of true.
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, KeyProductDatabasesR);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, KeyProductDatabasesR, value);
            }
        }

        public bool TwoDDrawingSymbolsR
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, Key2dDrawingSymbolsR);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, Key2dDrawingSymbolsR, value);
            }
        }

        public bool LocalizationsR
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, KeyLocalizationsR);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, KeyLocalizationsR, value);
            }
        }

        public bool BelviLixsR
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, KeyBelviLixsR);
                if (msg == null)
                {
                    msg = "true";
                }
                return Convert.ToBoolean(msg);
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, KeyBelviLixsR, value);
            }
        }

        /// <summary>
        /// R set path, handled the same way as the A and B paths.
        /// </summary>
        public string BelviLixsDowloadPathR
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, KeyBelviLixsDownloadPathR);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, KeyBelviLixsDownloadPathR, value);
            }
        }

        public string LocalizationsDowloadPathR
        {
            get
            {
                string msg = ReadRegistryObject(SubKeyMcr, KeyLocalizationsDownloadPathR);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyMcr, KeyLocalizationsDownloadPathR, value);
            }
        }

        /// <summary>
        /// Name of the selected source server location, e.g. "Europe"
        /// </summary>
        public string SourceServer
        {
            // Returns null when no server has been chosen; the update checks then fall back to the
            // first known location.
            get
            {
                string msg = ReadRegistryObject(SubKeyRoot, KeySourceServer);
                return msg;
            }
            set
            {
                WriteRegistryObject(SubKeyRoot, KeySourceServer, value);
            }
        }

        /// <summary>
        /// Opens the subkey read-only under baseRegistryKey. A missing subkey returns null before
        /// any value is looked at.
        /// </summary>
        public string ReadRegistryObject(string subKey, string keyName)
        {
            RegistryKey softKey = this.baseRegistryKey.OpenSubKey(subKey);
            if (softKey == null)
            {
                return null;
            }
            try
            {
                // The cast throws InvalidCastException when the value exists but is not a string,
                // for example a DWORD. That exception is caught and turned into null, so a boolean
                // getter then falls back to true. A missing value gives null directly.
                string key = (string)softKey.GetValue(keyName);

                return key;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// CreateSubKey opens the subkey with write access or creates it, including any missing
        /// parent keys, so the first write of any setting builds the whole key path. Any exception
        /// makes the method return false instead of throwing.
        /// </summary>
        public bool WriteRegistryObject(string subKey, string keyName, object value)
        {
            try
            {
                RegistryKey softKey = this.baseRegistryKey.CreateSubKey(subKey);
                softKey.SetValue(keyName, value);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Builds the names of the enabled disciplines in a fixed order by reading ten registry
        /// values. With every flag stored as false the list is empty; with nothing stored, all ten
        /// names are returned.
        /// </summary>
        public IList<string> UsedDisciplines()
        {
            List<string> disciplines = new List<string>();
            if (Ventilation) disciplines.Add("Ventilation");
            if (HeatingAndPiping) disciplines.Add("HeatingAndPiping");
            if (Sprinklers) disciplines.Add("Sprinklers");
            if (Sewerage) disciplines.Add("Sewerage");
            if (Electrical) disciplines.Add("Electrical");
            if (TeleData) disciplines.Add("TeleData");
            if (BuildingAutomation) disciplines.Add("BuildingAutomation");
            if (Room) disciplines.Add("Room");
            if (SystemDesigner) disciplines.Add("SystemDesigner");
            if (CircuitDesigner) disciplines.Add("CircuitDesigner");
            return disciplines;
        }

        public const string Europe = "Europe";

        public const string UrlNewsRssEn = "http://www.vendor.example/en/news-eng.xml";
        public const string UrlNewsRssDe = "http://www.vendor.example/en/news-de.xml";
        public const string UrlNewsRssFr = "http://www.vendor.example/en/news-fra.xml";
        public const string UrlNewsRssRu = "http://www.vendor.example/en/news-rus.xml";
        public const string UrlNewsRssCn = "http://www.vendor.example/en/news-chn.xml";
        public const string UrlNewsEn = "http://www.vendor.example/en/news";
        public const string UrlNewsDe = "http://www.vendor.example/de/news";
        public const string UrlNewsFr = "http://www.vendor.example/fr/news";
        public const string UrlNewsRu = "http://www.vendor.example/ru/news";
        public const string UrlNewsCn = "http://www.vendor.example/cn/news-cn";
        public const string UrlBelvilixEn = "http://www.vendor.example/en";
        public const string UrlBelvilixDe = "http://www.vendor.example/de";
        public const string UrlBelvilixFr = "http://www.vendor.example/fr";
        public const string UrlBelvilixRu = "http://www.vendor.example/ru";
        public const string UrlBelvilixCn = "http://www.vendor.example/cn";

        /// <summary>
        /// Day.month.year, two spaces, then 24-hour time with seconds; SymbolUpdates stamps its
        /// error dialog with this format.
        /// </summary>
        public const string DateFormat = "dd.MM.yyyy  HH:mm:ss";

        public const string AllSolutions = "all_solutions";
        public const string Productdatabases = "productdatabases";
        public const string TwoDSymbols = "2dsymbols";
        public const string Localizations = "localizations";
        public const string BelviLixUpdates = "belvilixupdates";
        public const string AllIssues = "all_issues";
        public const string Admin = "admin";
        public const string NotAdmin = "not_admin";

        /// <summary>
        /// Public so other classes can open it directly; SymbolUpdates reads its "Trace" value
        /// here. The discipline and per-program subkeys below sit under this path.
        /// </summary>
        public const string SubKeyRoot = "Software\\Welvidor Oy\\CheckForUpdates";
        private const string SubKeyDisciplines = @"Software\Welvidor Oy\CheckForUpdates\Diciplines";
        // Figures
        public const string StartOfCultureInfo = "CI:";
        public const string StartOfRevitVersion = "RV:";
        public const string StartOfTWoDSymbolPath = "2DPATH:";

        // Registry Plugin Sets              
        private const string SubKeyMca = @"Software\Welvidor Oy\CheckForUpdates\MCA";
        private const string SubKeyMcb = @"Software\Welvidor Oy\CheckForUpdates\MCB";
        private const string SubKeyMcr = @"Software\Welvidor Oy\CheckForUpdates\MCR";
        // Boolean
        private const string Key2dDrawingSymbolsA = @"2dDrawingSymbolsA";
        private const string KeyProductDatabasesA = @"ProductDatabasesA";
        private const string KeyLocalizationsA = @"LocalizationsA";
        private const string KeyBelviLixsA = @"BelviLixsA";

        private const string Key2dDrawingSymbolsB = @"2dDrawingSymbolsB";
        private const string KeyProductDatabasesB = @"ProductDatabasesB";
        private const string KeyLocalizationsB = @"LocalizationsB";
        private const string KeyBelviLixsB = @"BelviLixsB";

        private const string Key2dDrawingSymbolsR = @"2dDrawingSymbolsR";
        private const string KeyProductDatabasesR = @"ProductDatabasesR";
        private const string KeyLocalizationsR = @"LocalizationsR";
        private const string KeyBelviLixsR = @"BelviLixsR";

        // String
        private const string KeyBelviLixsDownloadPathA = @"BelviLixsDownloadPathA";
        private const string KeyLocalizationsDownloadPathA = @"LocalizationsDownloadPathA";


        private const string KeyBelviLixsDownloadPathB = @"BelviLixsDownloadPathB";
        private const string KeyLocalizationsDownloadPathB = @"LocalizationsDownloadPathB";

        private const string KeyBelviLixsDownloadPathR = @"BelviLixsDownloadPathR";
        private const string KeyLocalizationsDownloadPathR = @"LocalizationsDownloadPathR";

        private const string KeySourceServer = @"SourceServer";
        private const string KeyListOnlyUpdatesForPlugins = @"ListOnlyUpdatesForPlugins";

        /// <summary>
        /// Every read and write goes under HKEY_CURRENT_USER, so each Windows user has separate
        /// settings.
        /// </summary>
        private RegistryKey baseRegistryKey = Registry.CurrentUser;
    }
}
