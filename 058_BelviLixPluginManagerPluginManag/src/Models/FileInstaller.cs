/*
 * Builds an installer from an UpdateItemsVM by copying its current solution and settings storage
 * and lower-casing the Issue setting. InstallSelectedFiles, as shown, only clears the view model's
 * loading label.
 */
using System.Collections.Generic;
using BelviLix.PluginManager.PluginManagerWPF.Properties;
using BelviLix.PluginManager.PluginManagerWPF.ViewModels;

namespace BelviLix.PluginManager.PluginManagerWPF.Models
{
  public class FileInstaller
  {
    private UpdateItemsVM updateItems;

    private SettingsStorage settingsStorage;

    private string currentSolution;

    private string currentIssue;

    public FileInstaller(UpdateItemsVM updateItems)
    {
      this.updateItems = updateItems;
      this.currentSolution = this.updateItems.CurrentSolution;
      this.settingsStorage = this.updateItems.SettingsStorage;
      // ToLower makes the stored issue text case-independent, so "Beta" and "BETA" both become
      // "beta".
      this.currentIssue = SettingsPluginMgr.Issue.ToString().ToLower();
    }

    public IList<string> Errors { get; set; }

    public void InstallSelectedFiles()
    {
      this.updateItems.CurrentlyLoadingLabel = string.Empty;
    }
  }
}
