// Stand-in for Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs (not served): the contexts whose selection changed.
using System;
using System.Collections.Generic;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridSelectionChangedEventArgs : EventArgs
    {
        public DataGridSelectionChangedEventArgs(IList<SelectionInfo> selectionInfos)
        {
            SelectionInfos = selectionInfos;
        }

        public IList<SelectionInfo> SelectionInfos { get; }
    }
}
