/*
 * Holds one row of the plugin list view. It keeps display strings copied from an InstallPack, the
 * pack itself, a status, an error code and two localized button captions. PluginUpdates fills
 * these rows, and PackageSorter orders them by PluginType plus Name, Description or Date.
 */
using System.Windows.Media.Imaging;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using CheckForUpdatesLib;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
  public class PluginLocalizDisplayModel
  {
    public BitmapImage PluginIcon { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Date { get; set; }

    public string Size { get; set; }

    public string CPU { get; set; }

    public string DocumentURL { get; set; }

    public string DocumentURL2 { get; set; }

    public string PluginType { get; set; }

    /// <summary>
    /// Set to Install, Update or Installed depending on which comparison list produced the row.
    /// </summary>
    public SettingsStorage.PluginStatus PluginStatus { get; set; }

    public SettingsStorage.ErrorCodes ErrorCode { get; set; }

    public InstallPack PluginLocalizInstallPack { get; set; }

    public string PreviousInstallGuid { get; set; }

    public string DownloadText   // Exists only to fill the list view contents.
    {
      get
      {
        // LocalString wraps a missing key in asterisks, so this caption is never null.
        return LocalString.Get("DownloadUpdate");
      }
    }

    public string InstallText  // Exists only to fill the list view contents.
    {
      get
      {
        return LocalString.Get("Install");
      }
    }

    public PluginLocalizDisplayModel()
    {
      // Every row starts as a success, and only code that later assigns ErrorCode marks a failure.
      this.ErrorCode = SettingsStorage.ErrorCodes.ERROR_SUCCESS;
    }
  }
}
