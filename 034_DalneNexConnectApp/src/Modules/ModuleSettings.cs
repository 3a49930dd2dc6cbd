using System.Collections.Generic;
using Autodesk.Revit.UI;
using DalneNex.Connect.Revit;

namespace DalneNex.Connect.App.Modules
{
    /// <summary>
    /// Settings of a module with no features of its own: its name and an empty panel on the
    /// Connect tab; the configuration's features for it reach it through the feature hub.
    /// </summary>
    public class ModuleSettings : ApplicationSettings
    {
        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            InitializeApplicationSettings(parameters[0] as UIControlledApplication, checkForUpdates);
            PlainUseSupported = true;
            RevitSettings = new RevitUISettings { TabName = "BelviLix Connect", Buttons = new List<RevitButton>() };
        }
    }
}
