using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for UserSymbolWindow.xaml
    /// </summary>
    public partial class UserSymbolWindow : WindowBase
    {
        public UserSymbolWindow()
        {
            // The named controls from the XAML are assigned only by this call.
            InitializeComponent();
        }
    }
}
