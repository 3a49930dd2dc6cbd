/*
 * A product list where clicking a row's action image switches IsActive on items. A click counts
 * only if the press started on an image, tracked by a flag that mouse-down sets and leaving an
 * image clears. Hovering the image of a selected row sets SelectedItemHovered. A helper grid's
 * width follows the list's ActualWidth through a converter. RefreshLayout makes the unbound
 * columns size themselves to their content again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Welvidor.BelviLix.GUI.Conversion;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary> A list for product selection. </summary>
  public partial class QuickSelectionListUC : UserControl
  {
    /// <summary> Property value identifying if a row in list is not used to search products. </summary>
    public static readonly DependencyProperty SelectedItemHoveredProperty = DependencyProperty.Register(
      "SelectedItemHovered", typeof(bool), typeof(QuickSelectionListUC),
      new PropertyMetadata(false));

    /// <summary> Property value for the icon used in deactivating a selected row. </summary>
    public static readonly DependencyProperty ActionImagePathProperty = DependencyProperty.Register(
      "ActionImagePath", typeof(string), typeof(QuickSelectionListUC), new PropertyMetadata(string.Empty));

    /// <summary> Property value identifying if all columns should be set to not editable.Default value is set false.</summary>
    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
      "IsReadOnly", typeof(bool), typeof(QuickSelectionListUC),
      new PropertyMetadata(false));

    /// <summary>
    /// Lets a button-up act only if the press began on an action image and the pointer has not left
    /// an image since.
    /// </summary>
    private bool listItemPressedDown;

    public QuickSelectionListUC()
    {
      InitializeComponent();
      ActionImagePath = "../../Images/arrow_24x24.png";
      // This must run after InitializeComponent, because it reads Resources and theListView.
      CreateListViewHelperGridWidthBindings();
      listItemPressedDown = false;
    }

    public bool IsReadOnly
    {
      get { return (bool)GetValue(IsReadOnlyProperty); }
      set { SetValue(IsReadOnlyProperty, value); }
    }

    public bool SelectedItemHovered
    {
      get { return (bool)GetValue(SelectedItemHoveredProperty); }
      set { SetValue(SelectedItemHoveredProperty, value); }
    }

    public string ActionImagePath
    {
      get { return (string)GetValue(ActionImagePathProperty); }
      set { SetValue(ActionImagePathProperty, value); }
    }


    /// <summary>
    /// Optionally re-queries the items, re-autosizes the columns, then measures with infinite space
    /// and arranges at the desired size, so the list takes the size its content asks for.
    /// </summary>
    public void RefreshLayout(bool refreshItems)
    {
      if (refreshItems && theListView.Items != null)
        theListView.Items.Refresh();
      AutoAdjustColumnSizes(theListView.View as GridView);
      theListView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      theListView.Arrange(new Rect(theListView.DesiredSize));
      theListView.Refresh();
    }

    /// <summary>
    /// For each column with an unbound width that is already auto (NaN), the width is first pinned
    /// to ActualWidth, for example 80, and then set back to NaN. Setting NaN over NaN would be no
    /// change, so the pin forces a new size-to-content.
    /// </summary>
    private static void AutoAdjustColumnSizes(GridView grv)
    {
      if (grv == null) return;
      foreach (var column in grv.Columns)
      {
        // Bound widths are skipped, because assigning a local value would replace the binding.
        if (BindingOperations.GetBindingExpression((DependencyObject)column, GridViewColumn.WidthProperty) == null)
        {
          if (double.IsNaN(column.Width))
            column.Width = column.ActualWidth;
          column.Width = double.NaN;
        }
      }
    }

    /// <summary>
    /// Binds helperGrid.Width to the list view's ActualWidth through the converter resource, which
    /// also receives a reference to the list view.
    /// </summary>
    private void CreateListViewHelperGridWidthBindings()
    {
      var listViewWidthConverter = Resources["listWidthConv"] as CRevListViewActualWidthConverter;
      listViewWidthConverter.ListViewObject = theListView;
      var WidthBinding = new Binding("ActualWidth");
      WidthBinding.Source = theListView;
      WidthBinding.Converter = listViewWidthConverter;
      WidthBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      helperGrid.SetBinding(WidthProperty, WidthBinding);
    }

    private void OnActionImage_MouseEnter(object sender, MouseEventArgs e)
    {
      if (!(sender is Image)) return;
      Image deleteImage = (Image)sender;
      ListViewItem lvItem = deleteImage.FindVisualParent<ListViewItem>();
      if (lvItem != null && lvItem.IsSelected)
        SelectedItemHovered = true;
    }

    /// <summary>
    /// Leaving an image also cancels a pending press, so releasing the button elsewhere toggles
    /// nothing.
    /// </summary>
    private void OnActionImage_MouseLeave(object sender, MouseEventArgs e)
    {
      if (!(sender is Image)) return;
      Image deleteImage = (Image)sender;
      ListViewItem lvItem = deleteImage.FindVisualParent<ListViewItem>();
      if (lvItem != null && lvItem.IsSelected)
        SelectedItemHovered = false;
      listItemPressedDown = false;
    }

    /// <summary>
    /// If the clicked row is selected, every selected item flips IsActive. If it is not selected,
    /// only that row's item flips, and the selected ones are just deselected. Example: with A and B
    /// selected, a click on C's image flips C alone, while a click on A's image flips A and B. In
    /// both cases all collected items are deselected and the selection is cleared.
    /// </summary>
    private void OnActionImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (!(sender is Image))
        return;
      if (!listItemPressedDown)
        return;

      List<object> selectedItems = new List<object>();
      if (theListView.SelectedItems != null)
        selectedItems.AddRange(theListView.SelectedItems.Cast<object>());
      var image = sender as Image;

      SimpleItemVM vmSelected = null;
      bool toDeactive = false;
      var lvItem = image.FindVisualParent<ListViewItem>();
      if (lvItem != null)
      {
        // vmSelected is null when the row is selected or its DataContext is not a SimpleItemVM,
        // which leads to the toggle-all-selected path.
        vmSelected = lvItem.IsSelected ? null : lvItem.DataContext as SimpleItemVM;
        if (vmSelected != null)
        {
          vmSelected.IsActive = !vmSelected.IsActive;
          selectedItems.Add(vmSelected);
          toDeactive = true;
        }
      }

      foreach (var item in selectedItems)
      {
        var vmItem = item as SimpleItemVM;
        if (vmItem != null)
        {
          vmItem.IsSelected = false;
          if (!toDeactive)
            vmItem.IsActive = !vmItem.IsActive;
        }
      }
      theListView.SelectedIndex = -1;
      SelectedItemHovered = false;
    }

    private void OnActionImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      listItemPressedDown = true;
      // Marks the press as handled, so ancestor handlers that skip handled events do not react to
      // it.
      e.Handled = true;
    }
  }
}
