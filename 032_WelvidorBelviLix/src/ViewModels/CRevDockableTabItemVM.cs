/*
 * A view model for one dockable tab, holding a header, a selection flag, a grouped collection view
 * and optional filter labels, all stored through the base class's PropertyValue/SetPropertyValue
 * helpers. RefreshAll rebuilds each group's own item view first and then the outer group view.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Data;
using System.Linq.Expressions;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDockableTabItemVM : VMBase
    {
        public CRevDockableTabItemVM(string header)
        {
            Header = header;
            FilterLabels = null;
        }

        //
        // properties
        //
        public string Header
        {
            get { return PropertyValue(() => Header); }
            set { SetPropertyValue(() => Header, value); }
        }

        public bool IsSelected
        {
            get { return PropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }

        public ListCollectionView Groups
        {
            get { return PropertyValue(() => Groups); }
            set { SetPropertyValue(() => Groups, value); }
        }

        public CRevLabelSelectorVM FilterLabels
        {
            get { return PropertyValue(() => FilterLabels); }
            set { SetPropertyValue(() => FilterLabels, value); }
        }

        public void RefreshAll()
        {
            // Every source item is cast to the expander type, so Groups must be set and hold only
            // such items, or enumeration throws.
            var cmdgroups = Groups.SourceCollection.Cast<CRevCommandItemExpanderVM>();
            cmdgroups.ToList().ForEach(item => item.Items.Refresh());
            Groups.Refresh();
        }
    }
}
