using Microsoft.Win32;

namespace ConfigurationFileManager.Utils
{
  /// <summary>
  /// Reads and writes string values under a full key name such as "HKEY_CURRENT_USER\Software\...".
  /// </summary>
  public static class CRegistry
  {
    /// <summary>
    /// Leaves value unchanged and returns false when the key or the value is missing.
    /// </summary>
    public static bool ReadStringFromRegistry(string keyName, string valueName, ref string value)
    {
      string read = Registry.GetValue(keyName, valueName, null) as string;
      if (read == null)
      {
        return false;
      }

      value = read;
      return true;
    }

    /// <summary>
    /// Creates the key when it is missing.
    /// </summary>
    public static void WriteStringToRegistry(string keyName, string valueName, string value)
    {
      Registry.SetValue(keyName, valueName, value ?? string.Empty);
    }
  }
}
