/*
 * Code-behind for the About window, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
