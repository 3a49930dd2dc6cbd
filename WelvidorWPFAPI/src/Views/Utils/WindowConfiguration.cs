namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// What <see cref="WindowManager"/> needs to show a window: its view model, the name the view
    /// model is known by, and how to show it.
    /// </summary>
    public class WindowConfiguration
    {
        public object ViewModel { get; private set; }

        public string VMIdentifier { get; private set; }

        public WindowConfigurationFLags Flags { get; private set; }

        /// <summary>
        /// Whether the window takes back the size and place it was closed with (a dialog may turn
        /// it off).
        /// </summary>
        public bool RestoreState { get; set; } = true;

        public static WindowConfiguration Create(object viewModel, string vmIdentifier, WindowConfigurationFLags flags = WindowConfigurationFLags.Default)
        {
            return new WindowConfiguration { ViewModel = viewModel, VMIdentifier = vmIdentifier, Flags = flags };
        }
    }
}
