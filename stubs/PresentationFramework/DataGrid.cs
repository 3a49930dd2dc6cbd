// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.DataGrid, a window's table of rows.
namespace System.Windows.Controls
{
    public class DataGrid : ItemsControl
    {
        public bool AutoGenerateColumns { get; set; } = true;

        public bool CommitEdit() => true;
    }
}
