using BelviLix.PluginManager.PluginManagerWPF.Models;

namespace BelviLix.PluginManager.PluginManagerWPF.Properties
{
  /// <summary>
  /// What the host that opens the plug-in manager runs on; its PluginLoader sets these first.
  /// </summary>
  public static class SettingsPluginMgr
  {
    public static SettingsStorage.Platform Platform { get; set; }

    public static SettingsStorage.Issue Issue { get; set; }

    public static string BelviLixVersion { get; set; }

    public static string PlatformVersion { get; set; }
  }
}
