// Stand-in for Xceed.Wpf.DataGrid.ForeignKeyConfiguration (not served): where a column's keys are looked up.
using System.Collections;

namespace Xceed.Wpf.DataGrid
{
    public class ForeignKeyConfiguration
    {
        public IEnumerable ItemsSource { get; set; }

        /// <summary>The name of the key field in ItemsSource.</summary>
        public string ValuePath { get; set; }
    }
}
