using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using CheckForUpdatesLib;

namespace BelviLix.PluginManager.PluginManagerWPF.ViewModels
{
  /// <summary>
  /// The settings window's model. Each change is stored in the registry at once; there is no
  /// separate save step.
  /// </summary>
  public class ChangeSettingsVM : INotifyPropertyChanged
  {
    private readonly SettingsStorage settingsStorage;

    private string selectedSourceServer;

    /// <summary>
    /// The servers are those of the location list for the window's solution. With no stored
    /// server the first one is selected and stored.
    /// </summary>
    public ChangeSettingsVM(UpdateItemsVM updateItemsVM)
    {
      this.settingsStorage = updateItemsVM.SettingsStorage;
      LocationReader locationReader = new LocationReader();
      locationReader.Program = updateItemsVM.CurrentSolution;
      locationReader.ReadLocations();
      this.Locations = locationReader.GetLocations();
      this.SelectedSourceServer = this.settingsStorage.SourceServer ?? this.Locations.FirstOrDefault();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IList<string> Locations { get; private set; }

    public string SelectedSourceServer
    {
      get { return this.selectedSourceServer; }
      set
      {
        this.selectedSourceServer = value;
        this.settingsStorage.SourceServer = value;
        this.NotifyPropertyChanged("SelectedSourceServer");
      }
    }

    public bool Ventilation
    {
      get { return this.settingsStorage.Ventilation; }
      set { this.settingsStorage.Ventilation = value; this.NotifyPropertyChanged("Ventilation"); }
    }

    /// <summary>Sewerage is switched together with heating and piping.</summary>
    public bool HeatingAndPiping
    {
      get { return this.settingsStorage.HeatingAndPiping; }
      set { this.settingsStorage.HeatingAndPiping = value; this.settingsStorage.Sewerage = value; this.NotifyPropertyChanged("HeatingAndPiping"); }
    }

    public bool Sprinklers
    {
      get { return this.settingsStorage.Sprinklers; }
      set { this.settingsStorage.Sprinklers = value; this.NotifyPropertyChanged("Sprinklers"); }
    }

    /// <summary>Tele/data and building automation are switched together with electrical.</summary>
    public bool Electrical
    {
      get { return this.settingsStorage.Electrical; }
      set
      {
        this.settingsStorage.Electrical = value;
        this.settingsStorage.TeleData = value;
        this.settingsStorage.BuildingAutomation = value;
        this.NotifyPropertyChanged("Electrical");
      }
    }

    public bool SystemDesigner
    {
      get { return this.settingsStorage.SystemDesigner; }
      set { this.settingsStorage.SystemDesigner = value; this.NotifyPropertyChanged("SystemDesigner"); }
    }

    public bool Room
    {
      get { return this.settingsStorage.Room; }
      set { this.settingsStorage.Room = value; this.NotifyPropertyChanged("Room"); }
    }

    private void NotifyPropertyChanged(string name)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
