using System.Windows.Controls;
using EO.Wpf;
using RenriRix.ViewModels;

namespace RenriRix.Views
{
    /// <summary>
    /// The page holding the embedded browser control of the web catalogue.
    /// </summary>
    public class WebBrowserView : Page
    {
        public WebBrowserView()
        {
            WebControl = new WebControl();
            Content = WebControl;
            ViewModel = new WebBrowserViewModel(Dispatcher, WebControl);
            DataContext = ViewModel;
        }

        public WebControl WebControl { get; }

        public WebBrowserViewModel ViewModel { get; }
    }
}
