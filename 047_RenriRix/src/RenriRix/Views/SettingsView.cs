using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views
{
    /// <summary>
    /// The settings page: a frame showing one settings sub-page at a time.
    /// </summary>
    public class SettingsView : Page
    {
        public SettingsView()
        {
            var frame = new Frame();
            Content = frame;
            ViewModel = new SettingsViewModel(Dispatcher, frame.NavigationService);
            DataContext = ViewModel;
        }

        public SettingsViewModel ViewModel { get; }
    }
}
