using System.Windows;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public static class LocalString
  {
    /// <summary>
    /// Returns string value from Resources file
    /// </summary>
    /// <param name="key">String name in the resource file</param>
    /// <returns>String value, if it's not found '*key*' returns</returns>
    public static string Get(string key)
    {
      string lang;
      try
      {
        // A missing key yields "* key *" with spaces, for example "* Install *", never null, so
        // the missing key shows in the UI.
        lang = Properties.Resources.ResourceManager.GetString(key) ?? "* " + key + " *";
      }
      catch (ResourceReferenceKeyNotFoundException)
      {
        lang = "* " + key + " *";
      }

      return lang;
    }
  }
}
