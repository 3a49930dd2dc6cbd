/*
 * Code-behind for a WindowBase dialog that loads its XAML and selects all text in a TextBox that
 * raises the routed event wired to SelectAll.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for VentilationConnectionNodeWindow.xaml
    /// </summary>
    public partial class VentilationConnectionNodeWindow : WindowBase
    {
        public VentilationConnectionNodeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only TextBox sources are affected; setting Handled stops later ordinary handlers on the
        /// route from acting on the event.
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
