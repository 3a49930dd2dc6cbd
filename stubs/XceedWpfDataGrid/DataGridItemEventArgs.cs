// Stand-in for Xceed.Wpf.DataGrid.DataGridItemEventArgs (not served): the row item an edit event is about.
using System.Windows;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridItemEventArgs : RoutedEventArgs
    {
        public DataGridItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
