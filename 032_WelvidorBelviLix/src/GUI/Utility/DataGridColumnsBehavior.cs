/*
 * Attached properties that drive grid column sets from view-model collections. BindableColumns
 * mirrors a DataGridColumn collection into a DataGrid and keeps following its changes. The other
 * four configure a GridView's columns once per assignment. Each column gets a header whose content
 * stretches and a cell template built from the definition's two sources and colors. ColumnDefs
 * rebuilds every column, while the Space, SpaceNote and Error variants reuse columns already
 * declared on the GridView and add or remove only the extra ones.
 */
using Welvidor.BelviLix.ViewModels;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Welvidor.BelviLix.GUI;

namespace Welvidor.BelviLix.GUI.Utility
{
    public class DataGridColumnsBehavior
    {
        // ****************************************************
        public static readonly DependencyProperty BindableColumnsProperty =
           DependencyProperty.RegisterAttached("BindableColumns", typeof(ObservableCollection<DataGridColumn>),
           typeof(DataGridColumnsBehavior),
           new UIPropertyMetadata(null, BindableColumnsPropertyChanged));

        public static void SetBindableColumns(DependencyObject element, ObservableCollection<DataGridColumn> value)
        {
            element.SetValue(BindableColumnsProperty, value);
        }

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DependencyObject element)
        {
            return (ObservableCollection<DataGridColumn>)element.GetValue(BindableColumnsProperty);
        }

        /// <summary>
        /// Expects a DataGrid source; any other element leaves grid null, so the Clear call throws.
        /// Assigning a collection first empties the grid, so assigning null simply removes every
        /// column.
        /// </summary>
        private static void BindableColumnsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = source as DataGrid;
            ObservableCollection<DataGridColumn> collection = e.NewValue as ObservableCollection<DataGridColumn>;
            grid.Columns.Clear();

            if (collection == null)
                return;

            foreach (DataGridColumn column in collection)
            {
                grid.Columns.Add(column);
            }

            // The handler captures this grid and keeps it in step with later edits to the
            // collection, translating each change action into the same operation on grid.Columns.
            collection.CollectionChanged += (sender, e2) =>
            {
                NotifyCollectionChangedEventArgs ev = e2;
                switch (ev.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (DataGridColumn column in ev.NewItems)
                        {
                            grid.Columns.Add(column);
                        }
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Indexes are taken straight from the event, which works because the
                        // grid's columns were copied in the collection's order.
                        grid.Columns.Move(ev.OldStartingIndex, ev.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (DataGridColumn column in ev.OldItems)
                        {
                            grid.Columns.Remove(column);
                        }
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        // Only the first new item is placed, at the event's index, which covers
                        // single-item replacement such as collection[i] = column.
                        grid.Columns[ev.NewStartingIndex] = ev.NewItems[0] as DataGridColumn;
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        grid.Columns.Clear();
                        // Clearing an ObservableCollection raises Reset with no NewItems, so the
                        // grid just ends up empty.
                        if (ev.NewItems == null)
                            return;

                        foreach (DataGridColumn column in ev.NewItems)
                        {
                            grid.Columns.Add(column);
                        }
                        break;
                }
            };
        }

        // ****************************************************
        public static readonly DependencyProperty ColumnDefsProperty =
           DependencyProperty.RegisterAttached("ColumnDefs", typeof(ObservableCollection<CRevGridColumnVM>),
           typeof(DataGridColumnsBehavior),
           new UIPropertyMetadata(null, ColumnDefsPropertyChanged));

        public static void SetColumnDefs(DependencyObject obj, ObservableCollection<CRevGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsProperty, value);
        }

        public static ObservableCollection<CRevGridColumnVM> GetColumnDefs(DependencyObject obj)
        {
            return (ObservableCollection<CRevGridColumnVM>)obj.GetValue(ColumnDefsProperty);
        }

        /// <summary>
        /// Rebuilds the whole GridView column set from the definitions. Each column's Header is the
        /// definition object itself, so header templates can bind to its properties.
        /// </summary>
        private static void ColumnDefsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView grid = source as GridView;
            ObservableCollection < CRevGridColumnVM > collection = e.NewValue as ObservableCollection<CRevGridColumnVM>;

            // A null collection leaves the GridView with no columns.
            grid.Columns.Clear();
            if (collection == null)
                return;
            foreach (CRevGridColumnVM column in collection)
            {
                // A new style per column stretches the header content across the header width.
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));

                // UseImageTemplate passes only Source1 to the image template; otherwise the cell
                // template gets both sources with their colors.
                if (column.UseImageTemplate)
                    grid.Columns.Add(new GridViewColumn { Header = column, CellTemplate = CRevDataGridDataTemplates.CreateImageTemplate(column.Source1), HeaderContainerStyle = headerStyle });
                else
                    grid.Columns.Add(new GridViewColumn
                    {
                        Header = column,
                        CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1,
                            column.Source2, column.CellColor2, "Red"),
                        HeaderContainerStyle = headerStyle
                    });
            }
        }

        // ****************************************************
        public static readonly DependencyProperty ColumnDefsSpaceNoteProperty =
           DependencyProperty.RegisterAttached("ColumnDefsSpaceNote", typeof(ObservableCollection<SpaceGridColumnVM>),
           typeof(DataGridColumnsBehavior),
           new UIPropertyMetadata(null, ColumnDefsSpaceNotePropertyChanged));

        public static void SetColumnDefsSpaceNote(DependencyObject obj, ObservableCollection<SpaceGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsSpaceNoteProperty, value);
        }

        public static ObservableCollection<SpaceGridColumnVM> GetColumnDefsSpaceNote(DependencyObject obj)
        {
            return (ObservableCollection<SpaceGridColumnVM>)obj.GetValue(ColumnDefsSpaceNoteProperty);
        }

        /// <summary>
        /// Works on a GridView whose first three columns and final column are fixed. Definitions 0
        /// to 2 fill the first three columns and the last definition fills the final one. Any
        /// definitions in between become new columns placed before the last two.
        /// </summary>
        private static void ColumnDefsSpaceNotePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView grid = source as GridView;
            ObservableCollection<SpaceGridColumnVM> collection = e.NewValue as ObservableCollection<SpaceGridColumnVM>;
            // Removing at index 3 repeatedly keeps the first three columns and the last one:
            // [A,B,C,D,E,F] becomes [A,B,C,F]. This undoes columns inserted by a previous
            // assignment.
            while (grid.Columns.Count > 4 )
            {
                grid.Columns.RemoveAt(3);
            }
            // Fewer than four definitions leave the trimmed columns untouched.
            if(collection == null || collection.Count < 4 )
            {
                return;
            }
            // The Count - 1 bound keeps the last definition out of the first three columns, since
            // it is reserved for the final column.
            for (int j = 0; j < 3 && j < (collection.Count - 1) && j < grid.Columns.Count; ++j)
            {
                var column = collection[j];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                grid.Columns[j].Header = column;
                grid.Columns[j].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1, column.Source2, column.CellColor2, "black");
                grid.Columns[j].HeaderContainerStyle = headerStyle;
            }
            // Starts after the three fixed columns and stops before the last definition; the grid
            // needs at least three columns.
            for (int i = 3; i < collection.Count - 1 && grid.Columns.Count >= 3; i++)
            {
                var column = collection[i];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                // Each definition is inserted before the last two columns as they stand after
                // earlier inserts. With [A,B,C,F] and six definitions, d3 and d4 give
                // [A,B,d3,d4,C,F]. New headers reuse the template of whatever column sits at index
                // 2 at that moment.
                grid.Columns.Insert(grid.Columns.Count - 2, new GridViewColumn
                {
                    Header = column,
                    CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1,
                        column.Source2, column.CellColor2, "black"),
                    HeaderContainerStyle = headerStyle,
                    HeaderTemplate = grid.Columns[2].HeaderTemplate
                });
            }
            // After the inserts the grid holds as many columns as there are definitions, so index
            // Count - 1 is the final column. With exactly four definitions this block is skipped
            // and the final column keeps its previous setup.
            if(collection.Count > 4 && grid.Columns.Count > 3)
            {
                int i = collection.Count - 1;
                var column = collection[i];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                grid.Columns[i].Header = column;
                grid.Columns[i].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1,
                        column.Source2, column.CellColor2, "black");
                grid.Columns[i].HeaderContainerStyle = headerStyle;
            }
        }

        // ****************************************************
        public static readonly DependencyProperty ColumnDefsSpaceProperty =
           DependencyProperty.RegisterAttached("ColumnDefsSpace", typeof(ObservableCollection<SpaceGridColumnVM>),
           typeof(DataGridColumnsBehavior),
           new UIPropertyMetadata(null, ColumnDefsSpacePropertyChanged));

        public static void SetColumnDefsSpace(DependencyObject obj, ObservableCollection<SpaceGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsSpaceProperty, value);
        }

        public static ObservableCollection<SpaceGridColumnVM> GetColumnDefsSpace(DependencyObject obj)
        {
            return (ObservableCollection<SpaceGridColumnVM>)obj.GetValue(ColumnDefsSpaceProperty);
        }

        /// <summary>
        /// Variant with three fixed leading columns: the first three definitions reconfigure them
        /// and the rest are appended after them, so five definitions yield five columns.
        /// </summary>
        private static void ColumnDefsSpacePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView grid = source as GridView;
            ObservableCollection<SpaceGridColumnVM> collection = e.NewValue as ObservableCollection<SpaceGridColumnVM>;
            // Drops every column after the third, removing columns appended by a previous
            // assignment; a null collection then leaves just those three.
            while (grid.Columns.Count > 3 )
            {
                grid.Columns.RemoveAt(3);
            }
            if (collection == null)
                return;
            for (int j = 0; j < 3 && j < collection.Count && j < grid.Columns.Count; ++j)
            {
                var column = collection[j];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                grid.Columns[j].Header = column;
                grid.Columns[j].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1, column.Source2, column.CellColor2, "black");
                grid.Columns[j].HeaderContainerStyle = headerStyle;
            }
            // Appended columns copy the header template of the third column, and the Count >= 3
            // guard keeps the index 2 lookup valid.
            for (int i = 3; i < collection.Count && grid.Columns.Count >= 3; i++)
            {
                var column = collection[i];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                grid.Columns.Add(new GridViewColumn
                {
                    Header = column,
                    CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1,
                        column.Source2, column.CellColor2, "black"),
                    HeaderContainerStyle = headerStyle,
                    HeaderTemplate = grid.Columns[2].HeaderTemplate
                });
            }
        }
        // ****************************************************
        public static readonly DependencyProperty ColumnDefsErrorProperty =
           DependencyProperty.RegisterAttached("ColumnDefsError", typeof(ObservableCollection<SpaceGridColumnVM>),
           typeof(DataGridColumnsBehavior),
           new UIPropertyMetadata(null, ColumnDefsErrorPropertyChanged));

        public static void SetColumnDefsError(DependencyObject obj, ObservableCollection<SpaceGridColumnVM> value)
        {
            obj.SetValue(ColumnDefsErrorProperty, value);
        }

        public static ObservableCollection<SpaceGridColumnVM> GetColumnDefsError(DependencyObject obj)
        {
            return (ObservableCollection<SpaceGridColumnVM>)obj.GetValue(ColumnDefsErrorProperty);
        }

        /// <summary>
        /// Only reconfigures columns already present, pairing definition j with column j up to the
        /// shorter of the two counts. Nothing is added or removed, and a null collection leaves the
        /// grid as it is.
        /// </summary>
        private static void ColumnDefsErrorPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            GridView grid = source as GridView;
            ObservableCollection<SpaceGridColumnVM> collection = e.NewValue as ObservableCollection<SpaceGridColumnVM>;
            if (collection == null)
                return;
            for (int j = 0; j < collection.Count && j < grid.Columns.Count; ++j)
            {
                var column = collection[j];
                Style headerStyle = new Style(typeof(GridViewColumnHeader));
                headerStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
                grid.Columns[j].Header = column;
                grid.Columns[j].CellTemplate = CRevDataGridDataTemplates.CreateGridCellTemplate(column.Source1, column.CellColor1, column.Source2, column.CellColor2, "black");
                grid.Columns[j].HeaderContainerStyle = headerStyle;
            }
        }
    }
}
