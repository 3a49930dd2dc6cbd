/*
 * Backs a titled list dialog whose OK command is enabled only while the ListCollectionView over
 * the items has a current item. Running OK copies that current item into SelectedItem, so
 * SelectedItem stays null unless OK has run.
 */
using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class SimpleSelectionListVM : WindowVM
  {
    public SimpleSelectionListVM(List<SimpleItemVM> items, string windowTitle, string windowGroupBoxText)
    {
      Items = new ListCollectionView(items);
      Title = windowTitle;
      GroupBoxText = windowGroupBoxText;
      SelectedItem = null;

      OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
    }

    public ListCollectionView Items { get; private set; }
    public RelayCommand OkButtonClickedCmd { get; private set; }
    public SimpleItemVM SelectedItem { get; private set; }
    public string Title
    {
      get { return PropertyValue(() => Title); }
      set { SetPropertyValue(() => Title, value); }
    }
    public string GroupBoxText
    {
      get { return PropertyValue(() => GroupBoxText); }
      set { SetPropertyValue(() => GroupBoxText, value); }
    }

    bool CanOkClickedExecute(object obj)
    {
      if (Items != null && Items.CurrentItem != null)
      {
        return true;
      }
      return false;
    }

    void OkClicked(object obj)
    {
      if (Items != null)
      {
        // The cast relies on the view wrapping the List<SimpleItemVM> that was passed to the
        // constructor.
        SelectedItem = (SimpleItemVM)Items.CurrentItem;
      }
    }
  }
}
