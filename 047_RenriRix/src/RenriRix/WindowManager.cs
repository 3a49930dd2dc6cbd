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

        public static WindowManager Instance => instance ?? (instance = new WindowManager());

        public MainWindowView MainWindowView => mainWindowView ?? (mainWindowView = new MainWindowView());

        public MainWindowViewModel MainWindowViewModel => MainWindowView.ViewModel;

        /// <summary>Closes the window; its closing action decides whether it only hides.</summary>
        public void CloseOrHide()
        {
            if (mainWindowView != null && mainWindowView.IsVisible) mainWindowView.Close();
        }
    }
}
