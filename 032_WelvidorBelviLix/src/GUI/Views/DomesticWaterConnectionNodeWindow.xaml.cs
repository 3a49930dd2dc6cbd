/*
 * Code-behind for a WindowBase dialog that loads its XAML and selects all of the text in a TextBox
 * when that box raises the routed event bound to SelectAll.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for DomesticWaterConnectionNodeWindow.xaml
    /// </summary>
    public partial class DomesticWaterConnectionNodeWindow : WindowBase
    {
        public DomesticWaterConnectionNodeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the event began in a TextBox; marking it handled stops later handlers on
        /// the route, unless they were registered to see handled events.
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
