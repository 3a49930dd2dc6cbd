/*
 * Multi-selection list view whose selection lives in each item's IsSelected flag, with counts and
 * selected lists recomputed by scanning the list on every read. The bulk selection methods set the
 * flags and then write SelectionHasChanged. That write acts as a trigger: it announces
 * IsMultipleItemSelected and raises SelectionChanged. The companion comparer orders items by Text1
 * in natural order.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections.Generic;
using Welvidor.WPFAPI.Data;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.Utility
{
  public class CRevMultiSelListCollectionView<TItem> : ListCollectionView, ISelectionObserverVM, IFilterableVM<string>, ISelectionObservable<TItem> where TItem : IItemVM
  {
    public CRevMultiSelListCollectionView(IList list) : base(list)
    {
    }

    public event EventHandler SelectionChanged;

    public int SelectedCount
    {
      get
      {
        var test = InternalList.Cast<TItem>().Where(item => item.IsSelected);
        return test.Count();
      }
    }

    public Boolean IsMultipleItemSelected
    {
      get
      {
        if (SelectedCount > 1)
          return true;

        return false;
      }
    }

    public IList<TItem> SelectedItems
    {
      get
      {
        var test = InternalList.Cast<TItem>().Where(item => item.IsSelected);
        return new List<TItem>(test);
      }
    }

    /// <summary>
    /// Write-only trigger: the value written is ignored, and reading throws.
    /// </summary>
    public bool SelectionHasChanged { get => throw new NotImplementedException(); set { OnPropertyChanged(new PropertyChangedEventArgs("IsMultipleItemSelected")); SelectionChanged?.Invoke(this, EventArgs.Empty); } }
    public virtual string FilterCondition
    {
      get
      {
        throw new NotImplementedException();
      }
      set
      {
        foreach (Object currentItem in SourceCollection)
        {
          // The loop stops at the first item that is not a SimpleItemVM, returning before the
          // refresh runs.
          SimpleItemVM item = currentItem as SimpleItemVM;
          if (item == null)
            return;

          item.ApplyFilter(value);
        }

        this.RefreshSafe();
      }
    }

    public void SelectAllItems(Boolean visibleOnly)
    {
      // With visibleOnly the view itself is enumerated, so only items passing the view's filter
      // are considered, and they must also report IsVisible.
      IEnumerable collection = visibleOnly ? this : SourceCollection;

      collection.Cast<TItem>().Select(item => item).ToList().FindAll(si => visibleOnly ? si.IsVisible : true).ForEach(si => si.IsSelected = true);

      SelectionHasChanged = true;
    }

    public void SetSelectedItems(IList<TItem> items, Boolean visibleOnly)
    {
      IEnumerable collection = visibleOnly ? this : SourceCollection;

      // Items in the list become selected and every other considered item is deselected, matching
      // by the list's Contains equality.
      collection.Cast<TItem>().Select(item => item).ToList().FindAll(si => visibleOnly ? si.IsVisible : true).ForEach(si => si.IsSelected = items.Contains(si));

      SelectionHasChanged = true;
    }
  }

  public class CRevSimpleItemByText1Comparer : IComparer, IComparer<SimpleItemVM>
  {
    public int Compare(object a, object b)
    {
      SimpleItemVM r1 = (SimpleItemVM)a;
      SimpleItemVM r2 = (SimpleItemVM)b;
      return Compare(r1, r2);
    }
    public int Compare(SimpleItemVM a, SimpleItemVM b)
    {
      // StrCmpLogicalW compares digit runs by numeric value, so "Item2" sorts before "Item10".
      return SafeNativeMethods.StrCmpLogicalW(a.Text1, b.Text1);
    }
  }
}
