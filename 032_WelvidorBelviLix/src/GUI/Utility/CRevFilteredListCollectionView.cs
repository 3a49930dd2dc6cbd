/*
 * List view that, when built as filtered, hides items already marked IsSelected, except its own
 * current item and items whose Id is -1. It re-filters whenever an item reports an IsSelected
 * change. Moving the current item deselects the previously tracked item, selects the new one and
 * raises ItemSelected.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Welvidor.BelviLix.GUI.Utility
{
  public class CRevFilteredListCollectionView<TItem> : ListCollectionView where TItem : IItemVM
  {
    public CRevFilteredListCollectionView(bool isFiltered, Collection<TItem> sourceCollection) : base(sourceCollection)
    {
      Init(isFiltered, sourceCollection);
    }
    public CRevFilteredListCollectionView(bool isFiltered, List<TItem> sourceList) : base(sourceList)
    {
      Init(isFiltered, sourceList);
    }

    public int Id { get; set; }

    private IItemVM lastSelected;
    /// <summary>
    /// Static, so setting it suspends the automatic Refresh for every view with the same TItem at
    /// once, not just this one.
    /// </summary>
    public static bool PreventAutoRefresh = false;

    public void OnPropertyChanged(Object sender, PropertyChangedEventArgs e)
    {
      if(PreventAutoRefresh == true )
      {
        return;
      }
      if (e.PropertyName == "IsSelected")
      {
        Refresh();
      }
    }

    public Boolean ShowVisibleItemsFilter(Object sender)
    {
      IItemVM item = sender as IItemVM;
      if (item != null)
      {
        if (item.Id == -1)
        {
          return true;
        }

        if (item.IsSelected == false)
          return true;

        IItemVM currentItem = CurrentItem as IItemVM;

        // Comparing by Id keeps the current item visible even though it is itself marked selected.
        if (currentItem != null && currentItem.Id == item.Id)
          return true;

        return false;
      }
      return false;
    }
    protected override void OnCurrentChanged()
    {
      base.OnCurrentChanged();

      if (CurrentItem != null)
      {
        IItemVM item = CurrentItem as IItemVM;

        // Ids rather than references decide whether the current item changed, so a different
        // object with the same Id does not re-raise ItemSelected.
        if (lastSelected == null || item.Id != lastSelected.Id)
        {
          if (lastSelected != null && lastSelected.IsSelected == true)
            lastSelected.IsSelected = false;

          lastSelected = item;
          item.IsSelected = true;

          if (ItemSelected != null)
            ItemSelected(this, new EventArgs());
        }
      }
    }

    private void Init(bool isFiltered, IEnumerable sourceCollection)
    {
      lastSelected = null;

      if (isFiltered == true)
      {
        // Only items present at construction are subscribed; items added later do not trigger a
        // refresh.
        foreach (Object obj in sourceCollection)
        {
          if (obj is INotifyPropertyChanged)
            ((INotifyPropertyChanged)obj).PropertyChanged += OnPropertyChanged;
        }

        Filter += ShowVisibleItemsFilter;
      }
    }

    public event EventHandler ItemSelected;
  }
}
