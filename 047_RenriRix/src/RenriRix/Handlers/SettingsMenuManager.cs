using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Views;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Creates the settings page once and registers it with the main window.
    /// </summary>
    public class SettingsMenuManager
    {
        private SettingsMenuManager() { }

        public static SettingsMenuManager Instance { get; private set; }

        public SettingsView View { get; private set; }

        public static void Initialize()
        {
            if (Instance != null) return;
            Instance = new SettingsMenuManager { View = new SettingsView() };
            WindowManager.Instance.MainWindowViewModel.SetOrAddView(AppView.Settings, Instance.View);
        }
    }
}
