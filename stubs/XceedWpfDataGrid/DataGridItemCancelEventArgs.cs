// Stand-in for Xceed.Wpf.DataGrid.DataGridItemCancelEventArgs (not served): an edit event about a row item that the handler may cancel.
namespace Xceed.Wpf.DataGrid
{
    public class DataGridItemCancelEventArgs : DataGridItemEventArgs
    {
        public DataGridItemCancelEventArgs(object item) : base(item) { }

        public bool Cancel { get; set; }
    }
}
