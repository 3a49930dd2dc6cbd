/*
 * Keeps Plugin Manager settings in the Windows registry and holds fixed per-language URLs for news
 * feeds and web pages. Reads look under the current-user hive first and fall back to the
 * local-machine hive, while writes go only to the current user. Discipline flags live under a
 * subkey built from the platform chosen in the static SettingsPluginMgr.Platform. They are stored
 * as strings and count as enabled when absent. A numeric interface language read from a product
 * subkey is turned into a language code through a fixed table, with English as the fallback.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using BelviLix.PluginManager.PluginManagerWPF.Properties;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
  /// <summary>
  /// Settings n Registry.
  /// </summary>
  public class SettingsStorage
  {
    /// <summary>
    /// The third name is an alias with the same value 2, so it compares equal to MCREV and the two
    /// are interchangeable.
    /// </summary>
    public enum Platform
    {
      MCACA = 1,
      MCREV = 2,
      Revit = MCREV
    } // Do not change these values these are used in registry

    /// <summary>
    /// ERROR_SUCCESS, ERROR_INSTALL_USEREXIT and ERROR_SUCCESS_REBOOT_REQUIRED carry the numbers of
    /// the Windows system error codes of the same names.
    /// </summary>
    public enum ErrorCodes
    {
      ERROR_SUCCESS = 0,
      ERROR_INSTALL_USEREXIT = 1602,
      ERROR_SUCCESS_REBOOT_REQUIRED = 3010,
      ERROR_FAULT = -1
    }

    public enum Issue
    {
      None = 0,
      Plugins = 1
    }

    public enum PluginStatus
    {
      Installed = 0,
      Update = 1,
      Install = 2,
      InstalledAndLoad = 3
    }

    /// <summary>
    /// Hive for all writes and for the first attempt of every read; ReadRegistryObject falls back
    /// to the local-machine hive.
    /// </summary>
    private RegistryKey baseRegistryKey = Registry.CurrentUser;
    /// <summary>
    /// These feed URLs are static fields rather than constants, so they can be reassigned at run
    /// time. Several languages point at the same English feed.
    /// </summary>
    public static string UrlNewsRssEn = "https://www.vendor.example/feed/";  // NO CHANGES HERE
    public static string UrlNewsRssDe = "https://www.vendor.example/de/aktuell/feed/"; // NO CHANGES HERE
    public static string UrlNewsRssFr = "https://www.vendor.example/fr/nouveautes/feed/"; // NO CHANGES HERE
    public static string UrlNewsRssRu = "https://www.vendor.example/ru/news/feed/"; // NO CHANGES HERE
    public static string UrlNewsRssCn = "https://www.vendor.example/feed/"; // NO CHANGES HERE
    public static string UrlNewsRssEs = "https://www.vendor.example/feed/"; // NO CHANGES HERE


    public const string UrlNewsEn = "https://www.vendor.example/news/"; // NO CHANGES HERE
    public const string UrlNewsDe = "https://www.vendor.example/de/aktuell/";  // NO CHANGES HERE
    public const string UrlNewsFr = "https://www.vendor.example/fr/nouveautes/"; // NO CHANGES HERE
    public const string UrlNewsRu = "https://www.vendor.example/ru/news/"; // NO CHANGES HERE
    public const string UrlNewsCn = "https://www.vendor.example/news/"; // NO CHANGES HERE
    public const string UrlNewsEs = "https://www.vendor.example/news/"; // NO CHANGES HERE

    public const string UrlBelvilixEn = "https://www.vendor.example/";  // NO CHANGES HERE
    public const string UrlBelvilixDe = "http://www.vendor.example/de"; // NO CHANGES HERE
    public const string UrlBelvilixFr = "http://www.vendor.example/fr"; // NO CHANGES HERE
    public const string UrlBelvilixRu = "http://www.vendor.example/ru"; // NO CHANGES HERE
    public const string UrlBelvilixCn = "http://www.vendor.example/cn"; // NO CHANGES HERE
    public const string UrlBelvilixEs = "https://www.vendor.example/";  // NO CHANGES HERE
    public const string Europe = "Europe";
    /// <summary>
    /// Two spaces separate the date part from the time part.
    /// </summary>
    public const string DateFormat = "dd.MM.yyyy  HH:mm:ss";
    public const string StartOfCultureInfo = "CI:";
    public const string StartOfRevitVersion = "RV:";
    /// <summary>
    /// Relative to the hive in use. SourceServer is stored directly under it, and discipline flags
    /// under a platform-specific child.
    /// </summary>
    public const string SubKeyRoot = "Software\\Welvidor Oy\\Plugin Manager";

    private const string KeyLocalizationsA = "LocalizationsA";
    private const string KeyLocalizationsDownloadPathA = "LocalizationsDownloadPathA";
    private const string KeyPluginsR = "PluginsR";
    private const string KeySourceServer = "SourceServer";


    public string PluginInstallPath
    {
      get
      {
        return pluginInstallPath;
      }
      set
      {
        pluginInstallPath = value;
      }
    }

    /// <summary>
    /// LocalApplicationData has no trailing separator, so the literal supplies both backslashes.
    /// The result has the shape C:\Users\name\AppData\Local\temp\.
    /// </summary>
    private string pluginInstallPath = string.Format("{0}{1}",
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "\\temp\\");

    private const string KeyListOnlyUpdatesForPlugins = "ListOnlyUpdatesForPlugins";

    /// <summary>
    /// Product subkeys for the two platforms. RegistrySubKey picks or overwrites one of them, and
    /// each instance keeps its own copy.
    /// </summary>
    string registryPathForAutoCAD = @"Software\Welvidor Oy\BelviLix";
    string registryPathForRevit = @"Software\Welvidor Oy\BelviLix-RS";

    /// <summary>
    /// The value is derived on every access from the static platform setting. Any platform value
    /// other than 1 or 2 throws NotSupportedException, and so does every discipline property that
    /// builds its subkey through this one.
    /// </summary>
    public string PlatformType
    {
      get
      {
        if (SettingsPluginMgr.Platform == Platform.MCACA)
        { return "mcaca"; }
        else if (SettingsPluginMgr.Platform == Platform.MCREV)
        { return "mcrev"; }
        else
        { throw new NotSupportedException("Selected platfrom type not supported"); }
      }
    }

    public const string AllIssues = "all_issues";
    /// <summary>
    /// A missing value reads as null and defaults to "true". A value stored with a non-string
    /// registry kind also fails the string type check and reads as null. A stored string that is
    /// neither true nor false (case-insensitive) makes Convert.ToBoolean throw FormatException to
    /// the caller. The setter passes a bool, which the registry stores as the string "True" or
    /// "False".
    /// </summary>
    public bool Ventilation
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "Ventilation");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "Ventilation", value); }
    }
    public bool HeatingAndPiping
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "HeatingAndPiping");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "HeatingAndPiping", value); }
    }
    public bool Sprinklers
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "Sprinklers");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "Sprinklers", value); }
    }
    public bool Sewerage
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "Sewerage");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "Sewerage", value); }
    }
    public bool Electrical
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "Electrical");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "Electrical", value); }
    }
    public bool TeleData
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "TeleData");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "TeleData", value); }
    }
    public bool BuildingAutomation
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "BuildingAutomation");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "BuildingAutomation", value); }
    }
    public bool Room
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "Room");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "Room", value); }
    }
    public bool SystemDesigner
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "SystemDesigner");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "SystemDesigner", value); }
    }
    public bool CircuitDesigner
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyDisciplines, "CircuitDesigner");
        if (value == null)
        {
          value = "true";
        }
        return Convert.ToBoolean(value);
      }
      set { WriteRegistryObject(SubKeyDisciplines, "CircuitDesigner", value); }
    }

    /// <summary>
    /// Kept directly under the root rather than per platform. Null when the value is missing or not
    /// a string in both hives.
    /// </summary>
    public string SourceServer
    {
      get
      {
        string value = ReadRegistryObject<string>(SubKeyRoot, KeySourceServer);
        return value;
      }
      set { WriteRegistryObject(SubKeyRoot, KeySourceServer, value); }
    }

    private string SubKeyDisciplines
    {
      // E.g. Software\Welvidor Oy\Plugin Manager\mcrev\Diciplines. The last segment must keep this
      // exact spelling, or values already stored are no longer found.
      get { return string.Format($"{SubKeyRoot}\\{PlatformType}\\Diciplines"); }
    }

    /// <summary>
    /// The getter and setter both branch on PlatformType, so they throw for an unsupported
    /// platform. The setter replaces only the path of the current platform.
    /// </summary>
    private string RegistrySubKey
    {
      get
      {
        if (PlatformType=="mcaca")
        {
          return registryPathForAutoCAD;
        }
        else
        {
          return registryPathForRevit;
        }
      }
      set
      {
        if (PlatformType == "mcaca")
        {
          registryPathForAutoCAD = value;
        }
        else
        {
          registryPathForRevit = value;
        }

      }
    }

    /// <summary>
    /// Table lookup from a numeric interface language to a code. Every unlisted number, including
    /// the 0 that GetUILanguage returns when nothing usable is found, maps to "en"; for example
    /// 1539 gives "zh-CN" and 0 gives "en".
    /// </summary>
    public static string GetLanguageCode(int langNo)
    {
      switch (langNo)
      {
        case 1512:
          return "en";
        case 1513:
          return "de";
        case 1515:
          return "fr";
        case 1528:
          return "ru";
        case 1539:
          return "zh-CN";
        case 1516:
          return "es";
        case 1517:
          return "it";
        case 1514:
        default:
          return "en";
      }
    }

    /// <summary>
    /// Returns 0 for an empty subkey, for a missing value, and for any stored number below 1510.
    /// For example, a stored 1513 is returned as is, while a stored 5 becomes 0.
    /// </summary>
    public int GetUILanguage(string registrySubKey)
    {
      int value = 0;
      if (!string.IsNullOrEmpty(registrySubKey))
      {
        int tmp= ReadRegistryObject<int>(registrySubKey, "InterfaceLng");
        if (tmp >= 1510)
        {
          value = tmp;
        }
      }
      return value;
    }

    /// <summary>
    /// Chains the registry read and the table lookup: a product subkey whose language value is 1515
    /// yields "fr", and a missing one yields "en".
    /// </summary>
    public string GetLanguageCode(string registrySubKey)
    {
      return GetLanguageCode(GetUILanguage(registrySubKey));
    }

    /// <summary>
    /// Reads an object value from the registry.
    /// </summary> 
    /// <typeparam name="T">Expected type of the value.</typeparam> 
    /// <param name="subKey">Sub key where the value is stored.</param> 
    /// <param name="keyName">Name of the key to read.</param> 
    /// <returns>The read value, or default if the key is missing or the cast fails.</returns> 
    public T ReadRegistryObject<T>(string subKey, string keyName)
    {
      var hive = baseRegistryKey;
      // OpenSubKey without a writable flag opens read-only and returns null when the subkey does
      // not exist, which skips straight to the local-machine hive.
      var path = hive.OpenSubKey(subKey);
      if (path != null)
      {
        try
        {
          // The interface language value is looked up under both spellings, with 999 as the marker
          // for not found. A stored non-integer makes the int cast throw, which the catch below
          // absorbs before moving on to the local-machine hive. A found value is returned only
          // when T is int.
          if (keyName == "interfaceLng" || keyName == "InterfaceLng")
          {
            object localValue = path.GetValue("interfaceLng", 999);
            if ((int)localValue == 999)
            {
              localValue = path.GetValue("InterfaceLng", 999);
            }
            if ((int)localValue !=999)
            {
              return (T)localValue;
            }
          }
          else
          {
            // The is T check requires the exact registry kind, such as int for a DWORD and string
            // for a string value. A DWORD read as string therefore does not match and falls
            // through to the next hive.
            object value = path.GetValue(keyName);
            if (value is T)
            {
              return (T)value;
            }
          }
        }
        catch (Exception) { /* fail silently */ }
      }
      
      // if we did not found the subkey in HKCU, try HKLM
      hive = Registry.LocalMachine;
      // Reached when the current-user subkey is missing or holds no matching value. This second
      // lookup uses the name exactly as given and has no special handling for the interface
      // language value.
      path = hive.OpenSubKey(subKey);
      if (path != null)
      {
        try
        {
          object value = path.GetValue(keyName);
          if (value is T)
            return (T)value;
        }
        catch (Exception) { /* fail silently */ }
      }
      // default(T) is null for string and 0 for int, which the callers above treat as not set.
      return default(T);
    }
    /// <summary>
    /// Writes an object value to the registry (in CurrentUser).
    /// </summary> 
    /// <param name="subKey">Key to write to.</param> 
    /// <param name="keyName">Name of the key.</param> 
    /// <param name="value">Value of the key.</param> 
    /// <returns>True if the writing was successful, false otherwise.</returns> 
    public bool WriteRegistryObject(string subKey, string keyName, object value)
    {
      try
      {
        var hive = baseRegistryKey;
        // CreateSubKey opens the subkey for writing and creates any missing levels of the path.
        var path = hive.CreateSubKey(subKey);
        // The registry kind follows the .NET type: an int becomes a DWORD, while other objects
        // such as bool are stored as their string form.
        path.SetValue(keyName, value);
        return true;
      }
      catch (Exception)
      {
        // Any failure, such as missing access rights, returns false; the property setters above
        // ignore this result.
        return false;
      }
    }

    /// <summary>
    /// Each check reads the registry once, so a call does ten reads in a fixed order. Absent values
    /// count as enabled, so a user with no stored flags gets all ten names.
    /// </summary>
    public IList<string> UsedDisciplines()
    {
      List<string> list = new List<string>();
      if (Ventilation) { list.Add("Ventilation"); }
      if (HeatingAndPiping) { list.Add("HeatingAndPiping"); }
      if (Sprinklers) { list.Add("Sprinklers"); }
      if (Sewerage) { list.Add("Sewerage"); }
      if (Electrical) { list.Add("Electrical"); }
      if (TeleData) { list.Add("TeleData"); }
      if (BuildingAutomation) { list.Add("BuildingAutomation"); }
      if (Room) { list.Add("Room"); }
      if (SystemDesigner) { list.Add("SystemDesigner"); }
      if (CircuitDesigner) { list.Add("CircuitDesigner"); }
      return list;
    }

  }
}
