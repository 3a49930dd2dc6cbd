/*
 * Code-behind for the defect view control, which only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class DefectViewControl : UserControl
    {
        public DefectViewControl()
        {
            InitializeComponent();
        }
    }
}
