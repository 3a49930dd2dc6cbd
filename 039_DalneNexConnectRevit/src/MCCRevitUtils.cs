/*
 * Static helpers for the Revit add-in that link Revit, the registry settings of the BelviLix
 * add-in, and the add-in's loaded assembly. IsBelviLixLoaded compares the assembly path in the
 * add-in's manifest with the assemblies loaded in this AppDomain. Its result gates the language
 * and version readers, which read values through TryGetValueFromBelviLixPlatformRegistry,
 * preferring the current-user hive over the local-machine one. Other helpers turn Revit version
 * strings into Version objects and short codes, map Revit display units to unitId values with
 * fixed defaults, check the active view, choose button settings for a product, and store strings
 * on elements through extensible storage.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.ForMCC;
using BelviLix.Plugins.Revit;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Utils;
using DalneNex.Connect.Revit.UiLogic;
using DalneNex.Connect.Revit.Utils;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using MagiQpdSrv;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welvidor.BelviLix.API.V1;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BelviLix.Plugins.Revit.ForMCC;

namespace DalneNex.Connect.Revit
{
    public partial class MCCRevitUtils
    {
        /// <summary>
        /// Parent registry path, read under both HKCU and HKLM. The per-version subkeys below it
        /// are named '&lt;platform number&gt;_r&lt;Revit version&gt;', as built in
        /// GetRegistyKeyForBelviLixPlatform and matched in TryGetValueFromBelviLixPlatformRegistry.
        /// </summary>
        private const string BelviLixPlatformSettingsRegKeyPath = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\";

        public static UIControlledApplication Application { get; set; }

        /// <summary>
        /// Stores the UI language reported by the client under HKCU, in a value named
        /// 'MCREV_&lt;versionNumber&gt;_lang', for example 'MCREV_2024_lang'. The key is opened
        /// writable and created when missing. Clients that do not implement IApiAccess write
        /// nothing, and every exception, including one from a null UiLanguage, is swallowed.
        /// </summary>
        public static void SaveBelviLixLanguage(object magiRevClient, string versionNumber)
        {
            try
            {
                string SubKey = "SOFTWARE\\Welvidor Oy\\DalneNex Connect";
                RegistryKey userRegKey = Registry.CurrentUser.OpenSubKey(SubKey, true);
                if (userRegKey == null)
                    userRegKey = Registry.CurrentUser.CreateSubKey(SubKey);

                if (userRegKey != null && magiRevClient != null)
                {
                    // save BelviLix language
                    if (magiRevClient is IApiAccess magRevAcc)
                    {
                        string language = magRevAcc.Info.UiLanguage;
                        userRegKey.SetValue("MCREV" + "_" + versionNumber + "_" + "lang", language.ToString());
                    }

                }
            }
            catch { }

        }

        /// <summary>
        /// Overload that discards the usingBelviLixLanguage flag.
        /// </summary>
        public static string GetUILanguage(string versionNumber, LanguageType lt)
        {
            return GetUILanguage(versionNumber, lt, out _);
        }

        /// <summary>
        /// usingBelviLixLanguage is true whenever the plugin is loaded, even when the language falls
        /// back to "en".
        /// </summary>
        public static string GetUILanguage(string versionNumber, LanguageType lt, out bool usingBelviLixLanguage)
        {
            // The two branches return codes in different shapes: ReadBelviLixLanguage gives short
            // codes such as 'de', while GetRevitUILang gives culture names such as 'de-DE'.
            if (IsBelviLixLoaded(versionNumber))
            {
                // try to use same language as BelviLix app
                usingBelviLixLanguage = true;
                var language = ReadBelviLixLanguage(versionNumber);
                return language;
            }
            else
            {
                // try to use same language as Revit App
                usingBelviLixLanguage = false;
                var language = GetRevitUILang(lt);

                // if can't obtain Revit's UI language, use English as default
                if (string.IsNullOrEmpty(language))
                    language = "en";

                return language;
            }
        }

        /// <summary>
        /// Probes six keys in a fixed order and returns the first that exists, or null. It tries
        /// HKCU with the platform numbers versionNumber+1, versionNumber and versionNumber-1, then
        /// the same three under HKLM. For versionNumber '2024' the first try is the subkey
        /// '2025_r2024'. A non-numeric versionNumber makes Convert.ToInt32 throw, which is not
        /// caught here.
        /// </summary>
        [Obsolete("Use TryGetValueFromBelviLixPlatformRegistry instead")]
        public static RegistryKey GetRegistyKeyForBelviLixPlatform(string versionNumber)
        {
            var platformSettings = Registry.CurrentUser.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + (Convert.ToInt32(versionNumber) + 1) + "_r" + versionNumber);
            if (platformSettings == null)
            {
                platformSettings = Registry.CurrentUser.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + versionNumber + "_r" + versionNumber);
                if (platformSettings == null)
                {
                    platformSettings = Registry.CurrentUser.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + (Convert.ToInt32(versionNumber) - 1) + "_r" + versionNumber);
                    if (platformSettings == null)
                    {
                        platformSettings = Registry.LocalMachine.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + (Convert.ToInt32(versionNumber) + 1) + "_r" + versionNumber);
                        if (platformSettings == null)
                        {
                            platformSettings = Registry.LocalMachine.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + versionNumber + "_r" + versionNumber);
                            if (platformSettings == null)
                            {
                                platformSettings = Registry.LocalMachine.OpenSubKey(BelviLixPlatformSettingsRegKeyPath + (Convert.ToInt32(versionNumber) - 1) + "_r" + versionNumber);
                            }
                        }
                    }
                }
            }
            return platformSettings;
        }

        /// <summary>
        /// Finds the per-version subkey by listing HKLM only, taking the first name that ends in
        /// '_r' plus revitVersionNumber. It then reads the value from that subkey under HKCU first
        /// and HKLM second. Returns false with value null when the HKLM parent key is missing or
        /// neither hive holds the value. When HKLM has no matching subkey, First throws
        /// InvalidOperationException to the caller.
        /// </summary>
        public static bool TryGetValueFromBelviLixPlatformRegistry(string revitVersionNumber, string name, out object value)
        {
            const string regKeyPath = BelviLixPlatformSettingsRegKeyPath;

            value = null;

            var registryKey = Registry.LocalMachine.OpenSubKey(regKeyPath);
            if (registryKey != null)
            {
                // HKLM decides the subkey name even for the HKCU read, so a subkey present only
                // under HKCU is never reached.
                var subkeyName = registryKey.GetSubKeyNames().First(x => x.EndsWith("_r" + revitVersionNumber));

                // Use first what is offered in CU
                var regKey = Registry.CurrentUser.OpenSubKey($"{regKeyPath}{subkeyName}");
                if (regKey != null)
                {
                    value = regKey.GetValue(name);

                    if (value != null)
                        return true;
                }

                // Fallback from LM
                regKey = Registry.LocalMachine.OpenSubKey($"{regKeyPath}{subkeyName}");
                if (regKey != null)
                {
                    value = regKey.GetValue(name);

                    if (value != null)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the numeric InterfaceLng setting to a short language code. It starts from 'en',
        /// which is kept when the add-in is not loaded, the value is missing, the number has no
        /// case below, or any step throws.
        /// </summary>
        public static string ReadBelviLixLanguage(string versionNumber)
        {
            string language = "en";
            try
            {
                if (IsBelviLixLoaded(versionNumber))
                {
                    if (TryGetValueFromBelviLixPlatformRegistry(versionNumber, "InterfaceLng", out var valueObj))
                    {
                        // Convert.ToInt32 accepts a registry DWORD as well as a numeric string;
                        // other text throws, which leaves 'en'.
                        int value = Convert.ToInt32(valueObj);

                        switch (value)
                        {
                            case 1512: // LangEN_RS
                                language = "en";
                                break;
                            case 1513: // LangDE_RS
                                language = "de";
                                break;
                            case 1517:
                                language = "it";
                                break;
                            case 1515: // LangF_RS
                                language = "fr";
                                break;
                            case 1539: // LangZH_RS
                                language = "zh-CN";
                                break;
                            case 1516: // LangES_RS in BelviLix 2022.1
                                language = "es";
                                break;
                            case 1528: // LangRU_RS in BelviLix 2022.2
                                language = "ru";
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
            return language;
        }

        /// <summary>
        /// Treats the add-in as loaded when it reads BelviLix.addin from the machine-wide Revit
        /// Addins folder for platformVersion and finds a non-dynamic assembly in this AppDomain
        /// whose path equals the Assembly element of the first AddIn entry. The comparison is a
        /// plain string Equals, so any difference in case or path format counts as not loaded. A
        /// missing file returns false. A manifest without AddIn elements throws inside the try,
        /// which shows an error message and returns false.
        /// </summary>
        public static bool IsBelviLixLoaded(string platformVersion)
        {
            var isLoaded = false;

            try
            {
                const string addinFilename = "BelviLix.addin";
                var strPath = $@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\Autodesk\Revit\Addins\{platformVersion}\{addinFilename}";

                var xmlAddInDefPath = strPath;
                if (!string.IsNullOrEmpty(xmlAddInDefPath) && File.Exists(xmlAddInDefPath))
                {
                    var doc = XDocument.Load(xmlAddInDefPath);

                    var assemblyPath = doc
                        .Root
                        .Elements("AddIn")
                        .FirstOrDefault()
                        .Element("Assembly");

                    if (assemblyPath != null)
                        isLoaded = AppDomain.CurrentDomain.GetAssemblies().Any(a => !a.IsDynamic && assemblyPath.Value.Equals(a.ManifestModule.FullyQualifiedName));
                }

                return isLoaded;

            }
            catch (Exception exc)
            {
                ErrorUtils.ShowErrorMessage(exc.Message);
                return isLoaded;
            }
        }

        public static bool IsBelviLixLoadedV2()
        {
            return BelviLixMgr.IsBelviLixLoadedV2();
        }

        public static string IsPlainRevitOrBelviLix(string platformVersion)
        {
            return IsBelviLixLoaded(platformVersion) ? "MRV" : "CRV";
        }

        /// <summary>
        /// Returns the CurrentVersion registry string unchanged only when three conditions hold:
        /// the add-in is not loaded, the first four characters parse as a number of at least 2017,
        /// and the text contains 'UR' in any case. Every other path returns an empty string,
        /// including exceptions such as a value shorter than four characters.
        /// </summary>
        [Obsolete("Use GetBelviLixVersion instead.")]
        public static string GetBelviLixVersionForMagiNews(string versionNumber)
        {
            var version = string.Empty;

            try
            {
                if (!IsBelviLixLoaded(versionNumber)) // DONT WANT TO GET VERSION IF BelviLix IS LOADED.
                {
                    if (TryGetValueFromBelviLixPlatformRegistry(versionNumber, "CurrentVersion", out var versionObj))
                    {
                        int revYear;

                        //We dont need to find version older than 
                        //2017 version since this is possible only with groundkits.
                        if (int.TryParse(versionObj.ToString().Substring(0, 4), out revYear))
                        {
                            if (revYear >= 2017)
                            {
                                //Prevents older than 2017 version versions sent to MagiNews 
                                if (versionObj.ToString().ToUpper().Contains("UR"))
                                {
                                    version = versionObj.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return version;
        }
        /// <summary>
        /// Reads the add-in version from the registry, trying CurrentVersionNumber first and
        /// CurrentVersion second. With returnNullIfNotLoaded true (the default) it returns null
        /// unless IsBelviLixLoaded is true; with false it reads the registry regardless. Returns
        /// null when neither value yields a version. Exceptions go to ErrorUtils.HandleError and
        /// also give null.
        /// </summary>
        public static Version GetBelviLixVersion(string revitVersionNumber, bool returnNullIfNotLoaded = true)
        {
            Version result = null;

            try
            {
                if (!returnNullIfNotLoaded || IsBelviLixLoaded(revitVersionNumber))
                {
                    TryGetValueFromBelviLixPlatformRegistry(revitVersionNumber, "CurrentVersionNumber", out var versionNumberObj);
                    // When the value is missing, versionStr is null and the CurrentVersion value
                    // below is tried instead.
                    var versionStr = versionNumberObj?.ToString().ToUpper();

                    // A compact number is read as two year digits, then one minor digit and one
                    // build digit: '2412' becomes '2024.1.2'.
                    if (!string.IsNullOrEmpty(versionStr) && Regex.IsMatch(versionStr, "[0-9]{4}"))
                    {
                        versionStr = $"{"20" + versionStr.Substring(0, 2)}.{versionStr.Substring(2, 1)}.{versionStr.Substring(3, 1)}";
                        result = Version.Parse(versionStr);
                    }
                    else
                    {
                        if (TryGetValueFromBelviLixPlatformRegistry(revitVersionNumber, "CurrentVersion", out var versionObj))
                        {
                            // From here the year is the first four characters. Minor and build
                            // stay 0 when nothing below sets them, so '2023' alone yields
                            // 2023.0.0.
                            versionStr = versionObj.ToString().ToUpper();

                            if (int.TryParse(versionStr.Substring(0, 4), out var revYear))
                            {
                                int rev = 0;
                                int subRev = 0;

                                if (versionStr.Contains("UR"))
                                {
                                    // UR, also with alphabets after numbers
                                    int urIndex = versionStr.IndexOf("UR") + 2;
                                    var revStr = versionStr.Substring(urIndex);

                                    // Only single digits are taken after 'UR': '2023 UR2.1' gives
                                    // rev 2 and subRev 1, and 'UR12' gives rev 1 and subRev 2.
                                    var matches = Regex.Matches(revStr, "[0-9]");

                                    if (matches.Count > 0)
                                        int.TryParse(matches[0]?.Value, out rev);

                                    if (matches.Count > 1)
                                        int.TryParse(matches[1]?.Value, out subRev);
                                }
                                else
                                {
                                    // with a dot. e.g. 2020.2.11
                                    if (versionStr.Contains('.'))
                                    {
                                        // The regex takes the leading run of digits and dot
                                        // groups, so '2020.2.11 BETA' yields '2020.2.11', which
                                        // splits into rev 2 and subRev 11.
                                        var split = Regex.Match(versionStr, @"[0-9]*(\.[0-9]+)*").Value
                                            .Split(new[] {'.'});

                                        if (split.Length >= 2)
                                            int.TryParse(split[1], out rev);

                                        if (split.Length >= 3)
                                            int.TryParse(split[2], out subRev);
                                    }
                                }

                                result = new Version(revYear, rev, subRev);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorUtils.HandleError(e);
            }

            return result;
        }

        /// <summary>
        /// Turns Revit's SubVersionNumber into a Version with at least three parts; see
        /// SubVersionNumberToVersion.
        /// </summary>
        public static Version GetRevitVersion(UIControlledApplication application)
        {
            return SubVersionNumberToVersion(application.ControlledApplication.SubVersionNumber);
        }

        public static Version GetRevitVersion(Autodesk.Revit.ApplicationServices.Application application)
        {
            return SubVersionNumberToVersion(application.SubVersionNumber);
        }

        /// <summary>
        /// Short 'CRV' code for the running Revit version, built by GetCRV.
        /// </summary>
        public static string GetClearRevitExclude(UIControlledApplication application)
        {
            return GetCRV(GetRevitVersion(application));
        }

        public static string GetClearRevitExclude(Autodesk.Revit.ApplicationServices.Application application)
        {
            return GetCRV(GetRevitVersion(application));
        }

        /// <summary>
        /// Packs the add-in version into an int: the last two digits of Major, then Minor, padded
        /// on the right with zeros to length digits. Version 2024.1 gives 241 for length 3 and 2410
        /// for length 4. The registry is read before length is checked, and lengths outside 3 to 4
        /// then throw ArgumentOutOfRangeException. Returns null when the version is unknown. It
        /// also returns null when the digits already exceed length, for example minor 12 with
        /// length 3, because the negative count makes the string constructor throw inside the try.
        /// </summary>
        public static int? GetBelviLixVersionNumber(string revitVersionNumber, int length = 3)
        {
            var mcadVersion = GetBelviLixVersion(revitVersionNumber);

            if (length < 3 || length > 4)
                throw new ArgumentOutOfRangeException(nameof(length));

            int? result = null;

            if (mcadVersion != null)
            {
                try
                {
                    var str = mcadVersion.Major.ToString();

                    if (str.Length > 2)
                        str = str.Substring(str.Length - 2); // Two last numbers for year, i.e. 2018 -> 18

                    str += mcadVersion.Minor.ToString();

                    // Add zeroes if needed.
                    str += new string('0', length - str.Length);

                    result = int.Parse(str);
                }
                catch (Exception)
                { }
            }

            return result;
        }

        /// <summary>
        /// Shows an error and returns false for family documents, the project browser, and
        /// elevation or section views, checked in that order. Every other view type is accepted.
        /// </summary>
        public static bool CheckValidViewForAddingProduct(string appName, UIDocument uiDoc)
        {
            string warningMsg = string.Empty;
            bool valid = false;

            if (uiDoc.Document.IsFamilyDocument)
            {
                warningMsg = "Command is not allowed in Family document.";
            }
            else if (uiDoc.ActiveView.ViewType == ViewType.ProjectBrowser)
            {
                warningMsg = "Please select Floor plan view.";
            }
            else if (uiDoc.ActiveView.ViewType == ViewType.Elevation ||
                     uiDoc.ActiveView.ViewType == ViewType.Section)
            {
                warningMsg = "This type of component cannot be placed in Elevation or Section view.";
            }
            else
            {
                valid = true;
            }

            if (!valid)
                ErrorUtils.ShowErrorMessage(warningMsg, ConnectErrorCode.AccessToFileFailed);

            return valid;
        }

        /// <summary>
        /// Maps Revit's LanguageType to a culture name. Both Chinese variants map to 'zh-CN'.
        /// Languages without a case return an empty string, which GetUILanguage replaces with 'en'.
        /// </summary>
        public static string GetRevitUILang(LanguageType lt)
        {
            switch (lt)
            {
                case LanguageType.Chinese_Simplified:
                    return "zh-CN";
                case LanguageType.Chinese_Traditional:
                    return "zh-CN";
                case LanguageType.Czech:
                    return "cs-CZ";
                case LanguageType.German:
                    return "de-DE";
                case LanguageType.English_USA:
                    return "en-US";
                case LanguageType.English_GB:
                    return "en-GB";
                case LanguageType.Spanish:
                    return "es-ES";
                case LanguageType.French:
                    return "fr-FR";
                case LanguageType.Hungarian:
                    return "hu-HU";
                case LanguageType.Italian:
                    return "it-IT";
                case LanguageType.Japanese:
                    return "ja-JP";
                case LanguageType.Korean:
                    return "ko-KR";
                case LanguageType.Polish:
                    return "pl-PL";
                case LanguageType.Brazilian_Portuguese:
                    return "pt-BR";
                case LanguageType.Russian:
                    return "ru-RU";
                case LanguageType.Dutch:
                    return "nl-NL";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Chooses the RevitButton for a product. When no button lists part properties, which also
        /// holds for an empty button list, the settings' ActiveButton is used as is. Otherwise the
        /// first button with a part property whose PartClass equals the product's PartClassID wins;
        /// productData must be a ProductDataCloud, since the cast throws otherwise. When nothing
        /// matches, activeSettings ends up null, an error is shown and false is returned.
        /// </summary>
        public static bool TakeActiveSettings(ApplicationSettings settings, ProductData productData, ref RevitButton activeSettings)
        {
            bool foundSettings = false;

            /* If only one settings - don't filter by part class name. None of usual part classes (pipe, connex, etc...) not included */
            if (settings.RevitSettings.Buttons.All(p => p.PartProperties.Count == 0))
            {
                activeSettings = settings.ActiveButton;
                foundSettings = true;
            }
            else
            {
                activeSettings = settings.RevitSettings.Buttons.FirstOrDefault(p => p.PartProperties.Any(c => (int)c.PartClass == (long)((ProductDataCloud)productData).PartClassID));
                if (activeSettings != null)
                    foundSettings = true;
                else
                    ErrorUtils.ShowErrorMessage("Can not find settings for selected part class " + productData.PartClassName);
            }
            return foundSettings;
        }

        /// <summary>
        /// Writes one string value under key on every element inside a single transaction, so the
        /// document must be modifiable and no other transaction may be open. If any element throws,
        /// Commit is never reached, and disposing the started transaction rolls back the writes to
        /// all elements.
        /// </summary>
        public static void SetDataForElements(Document document, List<Element> elements, string key, string data)
        {
            using Transaction transaction = new Transaction(document, "Set data for elements");
            transaction.Start();
            elements.ForEach((e) => SetStringData(e, key, data));
            transaction.Commit();
        }

        /// <summary>
        /// Reads through the same extensible-storage schema that SetDataForElements writes to.
        /// </summary>
        public static string GetDataFromElement(Element element, string key)
        {
            return GetStringData(element as Element, key);
        }

        /// <summary>
        /// Maps the document's display units for air flow and HVAC pressure to unitId values by
        /// building enum names from the unit symbol labels. Flow labels lose every '/', so a label
        /// 'a/b' is looked up as 'unit_qv_ab', and the parse ignores case. A label that cannot be
        /// read is logged as a warning and left empty. Any name that does not parse falls back to
        /// Pa for pressure and l/s for flow, and velocity is always m/s.
        /// </summary>
        public static PresentationUnits GetVentilationUnits(UIDocument uiDoc)
        {
            var units = uiDoc.Document.GetUnits();
            var symbol = units.GetFormatOptions(SpecTypeId.AirFlow).GetSymbolTypeId();
            string symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            var qvSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_qv_" + symbolStr.Replace("/", string.Empty), true, out var qvUnit);

            symbol = units.GetFormatOptions(SpecTypeId.HvacPressure).GetSymbolTypeId();
            symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }

            var dpSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_dp_" + symbolStr, true, out var dpUnit);

            return new PresentationUnits()
            {
                DpUnit = dpSuccess ? dpUnit : unitId.unit_dp_Pa,
                QvUnit = qvSuccess ? qvUnit : unitId.unit_qv_l_s,
                VeUnit = unitId.unit_ms,
            };
        }

        /// <summary>
        /// Same scheme as GetVentilationUnits, for piping flow and piping pressure; the pressure
        /// fallback is kPa instead of Pa.
        /// </summary>
        public static PresentationUnits GetPipingUnits(UIDocument uiDoc)
        {
            var units = uiDoc.Document.GetUnits();
            var symbol = units.GetFormatOptions(SpecTypeId.Flow).GetSymbolTypeId();
            string symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            var qvSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_qv_" + symbolStr.Replace("/", string.Empty), true, out var qvUnit);

            symbol = units.GetFormatOptions(SpecTypeId.PipingPressure).GetSymbolTypeId();
            symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }

            var dpSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_dp_" + symbolStr, true, out var dpUnit);

            return new PresentationUnits()
            {
                DpUnit = dpSuccess ? dpUnit : unitId.unit_dp_kPa,
                QvUnit = qvSuccess ? qvUnit : unitId.unit_qv_l_s,
                VeUnit = unitId.unit_ms,
            };
        }

        /// <summary>
        /// Maps the display units for piping mass, piping temperature, piping volume and HVAC power
        /// to unitId values with the same label-to-name scheme. Names that do not parse fall back
        /// to kg, °C, litres and kW.
        /// </summary>
        public static RadiatorPresentationUnits GetRadiatorUnits(UIDocument uiDoc)
        {
            var units = uiDoc.Document.GetUnits();
            var symbol = units.GetFormatOptions(SpecTypeId.PipingMass).GetSymbolTypeId();
            string symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            var massSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_mass_" + symbolStr, true, out var massUnit);

            symbol = units.GetFormatOptions(SpecTypeId.PipingTemperature).GetSymbolTypeId();
            symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            // The degree sign is removed, so a label '°C' is looked up as 'unit_T_C'.
            var tempSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_T_" + symbolStr.Replace("°", string.Empty), true, out var tempUnit);

            units = uiDoc.Document.GetUnits();
            symbol = units.GetFormatOptions(SpecTypeId.PipingVolume).GetSymbolTypeId();
            symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            // Every capital L becomes 'dm3' and a superscript ³ becomes '3', so 'L' is looked up
            // as 'unit_vol_dm3' and 'm³' as 'unit_vol_m3'.
            var volSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_vol_" + symbolStr.Replace("L", "dm3").Replace('³', '3'), true, out var volUnit);

            symbol = units.GetFormatOptions(SpecTypeId.HvacPower).GetSymbolTypeId();
            symbolStr = string.Empty;

            try
            {
                symbolStr = LabelUtils.GetLabelForSymbol(symbol);
            }
            catch (Exception exc)
            {
                ErrorUtils.HandleError(exc, ConnectErrorLevel.Warning,
                    ConnectErrorCode.UpdateDisplayUnitSystemFailed);
            }
            var powerSuccess = Enum.TryParse<MagiQpdSrv.unitId>("unit_power_" + symbolStr.Replace("/", string.Empty), true, out var powerUnit);

            return new RadiatorPresentationUnits()
            {
                MassUnit = massSuccess ? massUnit : unitId.unit_mass_kg,
                TempUnit = tempSuccess ? tempUnit : unitId.unit_T_C,
                VolUnit = volSuccess ? volUnit : unitId.unit_vol_l,
                PowerUnit = powerSuccess ? powerUnit : unitId.unit_power_kW,
            };
        }

        /// <summary>
        /// Each call builds its own ElementSettings for the element and saves at once;
        /// SetDataForElements runs these calls inside its transaction.
        /// </summary>
        private static void SetStringData(Element element, string key, string data)
        {
            ElementSettings props = new ElementSettings(element, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            props.SetValue(key, data);
            props.SaveSettings();
        }

        /// <summary>
        /// The BelviLix dataset of the active project, through the API's project management (V3 and
        /// later); null when the API gives none.
        /// </summary>
        public static MemoryStream GetDatasetStream(object magiRevClient)
        {
            MemoryStream dataset = null;
            var access = magiRevClient as Welvidor.BelviLix.API.V3.IApiAccess;
            // Returns null when the client is not a V3 IApiAccess or the status is anything other
            // than Succeed, even if GetDataset assigned the stream.
            if (access == null || access.Api.ProjectManagement.GetDataset(ref dataset) != Welvidor.BelviLix.API.V3.ApiStatusCode.Succeed)
            {
                return null;
            }
            return dataset;
        }

        private static string GetStringData(Element element, string key)
        {
            ElementSettings props = new ElementSettings(element, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));
            return props.GetValue(key);
        }

        /// <summary>
        /// Pads with '.0' until the string has two dots, because Version.Parse needs at least
        /// major.minor and GetCRV reads Minor: '2024' becomes '2024.0.0' and '2024.1' becomes
        /// '2024.1.0'.
        /// </summary>
        private static Version SubVersionNumberToVersion(string subversion)
        {
            while (subversion.Count(c => c == '.') < 2) subversion += ".0";

            return Version.Parse(subversion);
        }

        /// <summary>
        /// Builds 'CRV', then the last two digits of a four-digit Major, then Minor when it is
        /// below 10 and otherwise 0. So 2024.1 gives 'CRV241' and 2024.12 gives 'CRV240'. A Major
        /// with fewer than four digits makes Substring throw.
        /// </summary>
        private static string GetCRV(Version version)
        {
            return $"CRV{version.Major.ToString().Substring(2,2)}{(version.Minor < 10 ? version.Minor : 0)}";
        }
    }
}
