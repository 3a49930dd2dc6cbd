// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Frame, the main window's page holder.
namespace System.Windows.Controls
{
    public class Frame : ContentControl
    {
        public Frame() { NavigationService = new System.Windows.Navigation.NavigationService(this); }

        public System.Windows.Navigation.NavigationService NavigationService { get; }

        public System.Windows.Navigation.NavigationUIVisibility NavigationUIVisibility { get; set; }
    }
}
