/*
 * Shows one row per region in a three-column list inside a dialog; double-clicking a row hands it
 * to RowActivated subscribers, and OK closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using BelviLix.Plugins.Clash.UI.ViewModels;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The clearance report: number, name and lowest clearance of each region.
    /// </summary>
    public class ClearanceReportUI : DialogWindow
    {
        /// <summary>
        /// Raised only when a row is selected at the time of the double-click; a double-click on
        /// empty space raises nothing.
        /// </summary>
        public event Action<RegionDetailInfo> RowActivated;

        public ClearanceReportUI(List<RegionDetailInfo> rows) : base(MCClashRes.ClearanceHeight)
        {
            GridView columns = new GridView();
            // The columns bind by property name to Column_No, Column_Name and Column_MinHeight; a
            // misspelt path leaves that column blank rather than throwing.
            columns.Columns.Add(new GridViewColumn { Header = "No.", DisplayMemberBinding = new Binding("Column_No") });
            columns.Columns.Add(new GridViewColumn { Header = MCClashRes.UI_Region, DisplayMemberBinding = new Binding("Column_Name") });
            columns.Columns.Add(new GridViewColumn { Header = MCClashRes.ClearanceHeight, DisplayMemberBinding = new Binding("Column_MinHeight") });
            ListView list = new ListView { View = columns, ItemsSource = rows };
            list.MouseDoubleClick += (s, e) =>
            {
                if (list.SelectedItem is RegionDetailInfo row) RowActivated?.Invoke(row);
            };
            // The OK button gets an empty command name; its click handler closes the window
            // itself.
            AddButton("OK", "").Click += (s, e) => Close();
            AddContent(list);
        }
    }
}
