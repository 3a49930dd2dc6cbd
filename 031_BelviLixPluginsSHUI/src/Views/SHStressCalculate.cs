// Own view (the part's windows were not in the first commit): the stress calculation window with the grids its view model drives.
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class SHStressCalculate : Window
    {
        public Xceed.Wpf.DataGrid.DataGridControl MepLoadGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl MepLoadBasicGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl SpecGrid = new Xceed.Wpf.DataGrid.DataGridControl();
        public Xceed.Wpf.DataGrid.DataGridControl DetailLoadData = new Xceed.Wpf.DataGrid.DataGridControl();

        /// <summary>The specifications chosen in the cloud's model selection, as the cloud sends them.</summary>
        public string ModelSelectionData { get; set; }

        public SHStressCalculate()
        {
            Title = "SHStressCalculate";
        }
    }
}
