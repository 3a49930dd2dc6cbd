// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets.
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class SHSpacingSettings : Window
    {
        public Xceed.Wpf.DataGrid.DataGridControl SupportSpacingGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public System.Windows.Controls.ComboBox cmbMaterial = new System.Windows.Controls.ComboBox();

        public SHSpacingSettings()
        {
            Title = "SHSpacingSettings";
        }
    }
}
