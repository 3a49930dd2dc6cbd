/*
 * Lets the user edit update settings through a ChangeSettingsVM built from the given
 * UpdateItemsVM. On close, it re-activates the update items only if something changed. The
 * constructor records each setting's value as soon as the view model exists. Window_Closed
 * compares the current values with those records.
 */
using CheckForUpdatesLib;
using BelviLix.PluginManager.PluginManagerWPF.ViewModels;
using System;
using System.Windows;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for ChangeSettingsWPF.xaml
    /// </summary>
    public partial class ChangeSettingsWPF : Window
    {
        /// <summary>
        /// Chains to the main constructor with no UpdateItemsVM.
        /// </summary>
        public ChangeSettingsWPF() : this(null)
        {

        }
        public ChangeSettingsWPF(UpdateItemsVM updateItemsVM)
        {
            this.updateItemsVM = updateItemsVM;       
            InitializeComponent();

            var changeSettingsVM = new ChangeSettingsVM(this.updateItemsVM);
            this.DataContext = changeSettingsVM;

            // These snapshots are taken right after the view model is built and before any user
            // edit, so they form the baseline that Window_Closed compares against.
            originalVentilation = changeSettingsVM.Ventilation;
            originalPiping = changeSettingsVM.HeatingAndPiping;
            originalSprinklers = changeSettingsVM.Sprinklers;
            originalElectrical = changeSettingsVM.Electrical;
            originalSchematics = changeSettingsVM.SystemDesigner;
            originalRoom = changeSettingsVM.Room;
            originalSourceServer = changeSettingsVM.SelectedSourceServer.Clone() as string;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ChangeSettingsVM settingsVM = DataContext as ChangeSettingsVM;
            if (settingsVM != null)
            {
                // String != compares values, so a source server reselected to its first value
                // counts as unchanged.
                bool hasSettingsChanged = (settingsVM.Ventilation != originalVentilation
                    || settingsVM.HeatingAndPiping != originalPiping
                    || settingsVM.Sprinklers != originalSprinklers
                    || settingsVM.Electrical != originalElectrical
                    || settingsVM.SystemDesigner != originalSchematics
                    || settingsVM.Room != originalRoom
                    || settingsVM.SelectedSourceServer != originalSourceServer);
                // ActivateUpdateItems runs only when at least one of the seven tracked settings
                // differs; closing without edits triggers nothing.
                if (hasSettingsChanged)
                    updateItemsVM.ActivateUpdateItems();
            }
        }

        private UpdateItemsVM updateItemsVM;
        private bool originalVentilation = false, originalPiping = false, originalSprinklers = false, originalElectrical = false, originalSchematics = false, original = false, originalRoom = false;
        private string originalSourceServer;
    }
}
