// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets.
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class InstallClampSetting : Window
    {
        public Xceed.Wpf.DataGrid.DataGridControl grid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl grid2 = new Xceed.Wpf.DataGrid.DataGridControl();

        public InstallClampSetting()
        {
            Title = "InstallClampSetting";
        }
    }
}
