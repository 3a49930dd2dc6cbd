/*
 * Code-behind for a circuit selection window with a properties tab and a links tab, handling
 * layout and mouse details in code. Columns of listViewCircuits are re-fitted to their content
 * when the list resizes. After a binding target update they are re-fitted once more through a
 * one-shot timer, which exists only when the constructor taking nativeExec is used. Hovering a row
 * reveals its apply and clear number buttons. A left double-click on the properties tab runs
 * setButton's command, and switching tabs scrolls each list's selected item into view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Clipboard = System.Windows.Clipboard;
using Point = System.Windows.Point;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  public partial class SelectCircuitWindow : WindowBase
  {
    /// <summary>
    /// Stays null with the parameterless constructor, which turns RefreshLayoutDelayed into a
    /// no-op.
    /// </summary>
    private DispatcherTimer timer = null;

    public SelectCircuitWindow() : base()
    {
      InitializeComponent();
    }

    public SelectCircuitWindow(Func<IntPtr, object, int> nativeExec)
    {
      InitializeComponent();

      // ExternalUICallback is reached through the type name, so it is shared by every user of
      // ModalDialogManager rather than tied to this window.
      ModalDialogManager.ExternalUICallback = nativeExec;
      timer = new DispatcherTimer();
      timer.Tick += (s, e) =>
      {
        // Disabling before resizing makes each Start produce exactly one resize.
        timer.IsEnabled = false;
        AutoSizeColumns();
      };
    }

    public void RefreshLayoutDelayed(int mseconds)
    {
      // Ignores requests while a delay is pending, so bursts of calls inside the interval collapse
      // into one resize instead of restarting the wait.
      if (timer != null && !timer.IsEnabled)
      {
        timer.Interval =  new TimeSpan(0, 0, 0, 0, mseconds);
        timer.Start();
      }
    }

    public void AutoSizeColumns()
    {
      var view = listViewCircuits.View as GridView;
      if (view != null)
      {
        foreach (var c in view.Columns)
        {
          // A NaN width makes a GridView column fit its content. A column already at NaN is first
          // pinned to its ActualWidth so that the following NaN assignment is a real change and
          // triggers a new measurement.
          if (Double.IsNaN(c.Width))
          {
            c.Width = c.ActualWidth;
          }
          c.Width = Double.NaN;
        }
      }
    }

    private void ListViewCircuits_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      AutoSizeColumns();
    }

    private void ListViewCircuits_TargetUpdated(object sender, DataTransferEventArgs e)
    {
      // Repeated target updates within 300 ms lead to a single column resize.
      RefreshLayoutDelayed(300);
    }

    private void OnListViewItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      if (sender is ListViewItem == false)
        return;

      SetListViewButtonVisibilities(sender as ListViewItem, Visibility.Visible);
    }

    private void OnListViewItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
      if (sender is ListViewItem == false)
        return;

      SetListViewButtonVisibilities(sender as ListViewItem, Visibility.Hidden);
    }

    private void OnListViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Double-clicks act only on the properties tab, only on rows, and only with the left button.
      if (propertiesTabItem.IsSelected == false)
        return;

      if (sender is ListViewItem == false)
        return;

      if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
        return;

      setButton.Command.Execute(null);
    }

    private void SetListViewButtonVisibilities(ListViewItem lvi, Visibility visibility)
    {
      // The buttons sit inside each cell's DataTemplate, so they are looked up by name in every
      // ContentPresenter of the row; cells whose template lacks them are skipped.
      GridViewRowPresenter gvrp = StaticDialogUtils.FindVisualChild<GridViewRowPresenter>(lvi);
      if (gvrp == null)
        return;
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(gvrp); i++)
      {
        var visual = VisualTreeHelper.GetChild(gvrp, i);
        if (visual != null && visual is ContentPresenter)
        {
          ContentPresenter cp = visual as ContentPresenter;
          var template = cp.ContentTemplate;
          Button btn = template.FindName("listApplyNumberButton", cp) as Button;
          if (btn != null)
          {
            btn.Visibility = visibility;
          }
          btn = template.FindName("listClearNumberButton", cp) as Button;
          if (btn != null)
          {
            btn.Visibility = visibility;
          }
        }
      }
    }

    private void OnTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SelectionChanged bubbles up from nested selectors such as the combo box and the list
      // views, so only events raised by a TabControl itself are handled.
      if (e.OriginalSource is TabControl == false) return;

      TabControl tc = sender as TabControl;
      if (tc != null)
      {
        TabItem ti = tc.SelectedItem as TabItem;
        if (ti != null)
        {
          if (ti.Name == "linksTabItem")
          {
            // Picks the first linked panel when none is chosen yet, and leaves an empty combo
            // untouched.
            if (linkedPanelCombo.SelectedItem == null && !linkedPanelCombo.Items.IsEmpty)
              linkedPanelCombo.SelectedItem = linkedPanelCombo.Items[0];

            // IsSelected comes from the item view models, so scrolling follows the model's
            // selection rather than the ListView's own.
            IItemVM itemSelected = listViewProjectCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
            if (itemSelected != null)
              listViewProjectCircuits.ScrollIntoView(itemSelected);

            itemSelected = listViewSchemaCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
            if (itemSelected != null)
              listViewSchemaCircuits.ScrollIntoView(itemSelected);
          }

          if (ti.Name == "propertiesTabItem")
          {
            IItemVM itemSelected = listViewCircuits.Items.OfType<IItemVM>().FirstOrDefault(x => x.IsSelected);
            if (itemSelected != null)
              listViewCircuits.ScrollIntoView(itemSelected);
          }
        }
      }
    }
  }
}
