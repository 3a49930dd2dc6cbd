/*
 * Code-behind for a WindowBase dialog whose handler closes it with a positive result.
 */
using System.Windows;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class WireTypeManagementWindow : WindowBase
    {
        public WireTypeManagementWindow()
        {
            InitializeComponent();
        }

        private void OnOKClose(object sender, RoutedEventArgs e)
        {
            // A caller that opened the window with ShowDialog gets true back.
            DialogResult = true;
            Close();
        }
    }
}
