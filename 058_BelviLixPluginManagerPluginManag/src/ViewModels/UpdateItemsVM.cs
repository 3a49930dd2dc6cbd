using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using BelviLix.PluginManager.PluginManagerWPF.Views;
using CheckForUpdates.Utils;
using CheckForUpdatesLib;

namespace BelviLix.PluginManager.PluginManagerWPF.ViewModels
{
  /// <summary>
  /// The plug-in list window's model: rows from PluginUpdates, news from RSSFeedWorker, and the
  /// download and install of one row through the host's PluginLoader.
  /// </summary>
  public class UpdateItemsVM : INotifyPropertyChanged
  {
    private readonly UpdateItemsWPF updateItemsWPF;

    private readonly PluginLoader pluginLoader;

    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public UpdateItemsVM(UpdateItemsWPF updateItemsWPF, PluginLoader pluginLoader)
    {
      this.updateItemsWPF = updateItemsWPF;
      this.pluginLoader = pluginLoader;
      this.SettingsStorage = new SettingsStorage();
      this.PluginUpdates = new PluginUpdates();
      this.Plugins = new ObservableCollection<PluginLocalizDisplayModel>();
      this.Settings = new CRelayCommand(param => this.SettingsExecute());
      this.NewsVisible = Visibility.Collapsed;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public CRelayCommand Settings { get; set; }

    public SettingsStorage SettingsStorage { get; set; }

    public PluginUpdates PluginUpdates { get; set; }

    /// <summary>"mcaca" or "mcrev", from the host's platform.</summary>
    public string CurrentSolution { get; set; }

    /// <summary>Two-letter code of the UI culture, which the host sets from its language.</summary>
    public string UsedLanguage { get; set; }

    public ObservableCollection<PluginLocalizDisplayModel> Plugins { get; private set; }

    public string CurrentlyLoadingLabel { get { return Get<string>("CurrentlyLoadingLabel"); } set { Set("CurrentlyLoadingLabel", value); } }

    public Visibility NewsVisible { get { return Get<Visibility>("NewsVisible"); } set { Set("NewsVisible", value); } }

    public string News { get { return Get<string>("News"); } set { Set("News", value); } }

    public string BelvilixCom { get { return Get<string>("BelvilixCom"); } set { Set("BelvilixCom", value); } }

    public string RSS1 { get { return Get<string>("RSS1"); } set { Set("RSS1", value); } }

    public string RSS2 { get { return Get<string>("RSS2"); } set { Set("RSS2", value); } }

    public string RSS3 { get { return Get<string>("RSS3"); } set { Set("RSS3", value); } }

    public string RSS4 { get { return Get<string>("RSS4"); } set { Set("RSS4", value); } }

    public string RSSUri1 { get { return Get<string>("RSSUri1"); } set { Set("RSSUri1", value); } }

    public string RSSUri2 { get { return Get<string>("RSSUri2"); } set { Set("RSSUri2", value); } }

    public string RSSUri3 { get { return Get<string>("RSSUri3"); } set { Set("RSSUri3", value); } }

    public string RSSUri4 { get { return Get<string>("RSSUri4"); } set { Set("RSSUri4", value); } }

    /// <summary>
    /// Picks the news page and home page for the UI language; any other language gets English.
    /// </summary>
    public void SetUrisForNews()
    {
      this.UsedLanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
      switch (this.UsedLanguage)
      {
        case "de":
          this.News = SettingsStorage.UrlNewsDe;
          this.BelvilixCom = SettingsStorage.UrlBelvilixDe;
          break;
        case "fr":
          this.News = SettingsStorage.UrlNewsFr;
          this.BelvilixCom = SettingsStorage.UrlBelvilixFr;
          break;
        case "ru":
          this.News = SettingsStorage.UrlNewsRu;
          this.BelvilixCom = SettingsStorage.UrlBelvilixRu;
          break;
        case "zh":
          this.News = SettingsStorage.UrlNewsCn;
          this.BelvilixCom = SettingsStorage.UrlBelvilixCn;
          break;
        case "es":
          this.News = SettingsStorage.UrlNewsEs;
          this.BelvilixCom = SettingsStorage.UrlBelvilixEs;
          break;
        default:
          this.News = SettingsStorage.UrlNewsEn;
          this.BelvilixCom = SettingsStorage.UrlBelvilixEn;
          break;
      }
    }

    /// <summary>
    /// Fills Plugins for the host's platform and loads the news. Returns the row count, or -1
    /// after an error has been shown, and the window then closes.
    /// </summary>
    public int CheckUpdates()
    {
      try
      {
        this.CurrentSolution = this.SettingsStorage.PlatformType;
        this.PluginUpdates.SetProgramAndReadLocations(this.CurrentSolution);
        this.PluginUpdates.CheckPluginUpdates();
        this.Plugins.Clear();
        foreach (PluginLocalizDisplayModel row in this.PluginUpdates.AllPluginDisplayList ?? new List<PluginLocalizDisplayModel>())
        {
          this.Plugins.Add(row);
        }
        new RSSFeedWorker(this).LoadRSSFeed();
        return this.Plugins.Count;
      }
      catch (Exception e)
      {
        this.ShowError(e.Message);
        return -1;
      }
    }

    /// <summary>
    /// Downloads the row's package into SettingsStorage.PluginInstallPath, installs it through the
    /// loader and has the host load it. The row's ErrorCode keeps the installer's result, and the
    /// list is read again after an install.
    /// </summary>
    public void DownloadPlugin(PluginLocalizDisplayModel row)
    {
      if (row == null)
      {
        return;
      }
      try
      {
        InstallPack pack = row.PluginLocalizInstallPack;
        this.CurrentlyLoadingLabel = row.Name;
        System.IO.Directory.CreateDirectory(this.SettingsStorage.PluginInstallPath);
        Downloader downloader = new Downloader();
        bool downloaded = downloader.Download(pack, this.SettingsStorage.PluginInstallPath.TrimEnd('\\'));
        this.CurrentlyLoadingLabel = string.Empty;
        if (!downloaded)
        {
          this.ShowError(downloader.LastError);
          return;
        }
        row.ErrorCode = this.pluginLoader.InstallPlugin(this.SettingsStorage.PluginInstallPath + pack.FileName);
        if (row.ErrorCode == SettingsStorage.ErrorCodes.ERROR_SUCCESS)
        {
          this.pluginLoader.LoadPlugin(row.Name, SettingsStorage.PluginStatus.InstalledAndLoad);
        }
        else if (row.ErrorCode == SettingsStorage.ErrorCodes.ERROR_SUCCESS_REBOOT_REQUIRED)
        {
          this.pluginLoader.LoadPlugin(row.Name, SettingsStorage.PluginStatus.Installed);
        }
        else
        {
          return;
        }
        this.ActivateUpdateItems();
      }
      catch (Exception e)
      {
        this.CurrentlyLoadingLabel = string.Empty;
        this.ShowError(e.Message);
      }
    }

    /// <summary>Reads the plug-in list again, e.g. after the settings have changed.</summary>
    public void ActivateUpdateItems()
    {
      this.CheckUpdates();
    }

    /// <summary>
    /// Opens the settings window; a server list that cannot be read is shown as an error.
    /// </summary>
    private void SettingsExecute()
    {
      try
      {
        new ChangeSettingsWPF(this) { Owner = this.updateItemsWPF }.ShowDialog();
      }
      catch (Exception e)
      {
        this.ShowError(e.Message);
      }
    }

    private void ShowError(string message)
    {
      ErrorDialogWPF dialog = new ErrorDialogWPF();
      dialog.Topmost = true;
      dialog.AtTextBox.Text = DateTime.Now.ToString(SettingsStorage.DateFormat);
      dialog.MessagetextBlock.Text = message;
      dialog.ShowDialog();
    }

    private T Get<T>(string name)
    {
      object value;
      return this.values.TryGetValue(name, out value) ? (T)value : default(T);
    }

    private void Set(string name, object value)
    {
      this.values[name] = value;
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
