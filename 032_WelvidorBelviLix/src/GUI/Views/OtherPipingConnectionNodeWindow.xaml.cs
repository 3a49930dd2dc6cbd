/*
 * Code-behind for a WindowBase dialog that loads its XAML and selects all text in any TextBox that
 * starts the routed event wired to SelectAll.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for OtherPipingConnectionNodeWindow.xaml
    /// </summary>
    public partial class OtherPipingConnectionNodeWindow : WindowBase
    {
        public OtherPipingConnectionNodeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Events from other controls pass through untouched; a handled TextBox event is not seen
        /// by later ordinary handlers on its route.
        /// </summary>
        void SelectAll(System.Object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox)
            {
                ((TextBox)e.OriginalSource).SelectAll();
                e.Handled = true;
            }
        }
    }
}
