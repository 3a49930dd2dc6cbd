/*
 * Code-behind for the PLM import window, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class PLMImportView : Window
    {
        public PLMImportView()
        {
            InitializeComponent();
        }
    }
}
