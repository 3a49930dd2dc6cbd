// Stand-in for Xceed.Wpf.DataGrid.SelectionInfo (not served): the context whose selection changed.
namespace Xceed.Wpf.DataGrid
{
    public class SelectionInfo
    {
        public SelectionInfo(DataGridContext context)
        {
            DataGridContext = context;
        }

        public DataGridContext DataGridContext { get; }
    }
}
