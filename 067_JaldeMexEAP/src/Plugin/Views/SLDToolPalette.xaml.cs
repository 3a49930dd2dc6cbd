/*
 * Code-behind for the SLD tool palette control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class SLDToolPalette : UserControl
    {
        public SLDToolPalette()
        {
            InitializeComponent();
        }
    }
}
