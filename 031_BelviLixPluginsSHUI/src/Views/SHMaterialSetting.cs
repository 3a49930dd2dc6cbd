// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets.
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class SHMaterialSetting : Window
    {
        public Xceed.Wpf.DataGrid.DataGridControl PipeGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl PipeInsulationGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl PipeMediumGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl DuctGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl DuctInsulationGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl CableTraysGrid = new Xceed.Wpf.DataGrid.DataGridControl();

        public SHMaterialSetting()
        {
            Title = "SHMaterialSetting";
        }
    }
}
