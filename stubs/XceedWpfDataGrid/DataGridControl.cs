// Stand-in for Xceed.Wpf.DataGrid.DataGridControl (not served): an items control with one root context.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridControl : ItemsControl
    {
        private DataGridContext m_context;

        /// <summary>The context of the rows at the grid's top level.</summary>
        public DataGridContext CurrentContext => m_context ?? (m_context = new DataGridContext(Items));

        /// <summary>The column of the cell being edited or last clicked.</summary>
        public Column CurrentColumn { get; set; }

        /// <summary>Whether a cell is being edited.</summary>
        public bool IsBeingEdited { get; set; }

        public static DataGridContext GetDataGridContext(DependencyObject obj) => (obj as DataGridControl)?.CurrentContext;

        /// <summary>Commits the edited cell; the stand-in edits the bound item directly, so nothing is pending.</summary>
        public void EndEdit() => IsBeingEdited = false;
    }
}
