using RenriRix.ViewModels;

namespace RenriRix
{
    /// <summary>
    /// Holds the controller's one main window, created on first use.
    /// </summary>
    public class WindowManager
    {
        private static WindowManager instance;
        private MainWindowView mainWindowView;
        private readonly System.Collections.Generic.Dictionary<string, object> views = new System.Collections.Generic.Dictionary<string, object>();

        public static WindowManager Instance => instance ?? (instance = new WindowManager());

        public MainWindowView MainWindowView => mainWindowView ?? (mainWindowView = new MainWindowView());

        public MainWindowViewModel MainWindowViewModel => MainWindowView.ViewModel;

        /// <summary>Registers a view under its key (the last one given for a key counts).</summary>
        public void AddView(string key, object view) => views[key] = view;

        /// <summary>
        /// Shows the view of the key as a dialog: a window by itself, any other view in the main
        /// window. False when no view has that key.
        /// </summary>
        public bool? ShowDialog(string key)
        {
            if (!views.TryGetValue(key, out var view)) return false;
            if (view is System.Windows.Window window) return window.ShowDialog();
            MainWindowView.Content = view;
            return MainWindowView.ShowDialog();
        }

        /// <summary>Closes the window; its closing action decides whether it only hides.</summary>
        public void CloseOrHide()
        {
            if (mainWindowView != null && mainWindowView.IsVisible) mainWindowView.Close();
        }
    }
}
