// Stand-in for Xceed.Wpf.DataGrid.DataGridContext (not served): one level of grid rows, their selection and expanded details.
using System.Collections;
using System.Collections.Generic;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridContext
    {
        private readonly HashSet<object> m_expanded = new HashSet<object>();
        private readonly List<DataGridContext> m_children = new List<DataGridContext>();

        public DataGridContext(IList items)
        {
            Items = items;
        }

        public IList Items { get; }

        public IList SelectedItems { get; } = new ArrayList();

        public object CurrentItem { get; set; }

        /// <summary>The row whose detail rows this context holds (null at the top level).</summary>
        public object ParentItem { get; set; }

        /// <summary>Whether the rows have detail rows (child contexts).</summary>
        public bool HasDetails { get; set; }

        public bool AreDetailsExpanded(object item) => m_expanded.Contains(item);

        public void ExpandDetails(object item) => m_expanded.Add(item);

        public void CollapseDetails(object item) => m_expanded.Remove(item);

        public IEnumerable<DataGridContext> GetChildContexts() => m_children;

        /// <summary>Commits the row being edited; the stand-in edits the bound item directly, so nothing is pending.</summary>
        public void EndEdit() { }
    }
}
