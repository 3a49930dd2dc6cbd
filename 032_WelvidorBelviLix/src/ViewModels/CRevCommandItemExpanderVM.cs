/*
 * Holds the bindable state of one collapsible group of command items. The state is a header, a
 * flag for the group being open, a separate flag for its items being expanded, and a
 * ListCollectionView of the items. Every property is stored through the VMBase property accessors.
 */
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCommandItemExpanderVM : VMBase
    {
        public CRevCommandItemExpanderVM(string header)
        {
            this.Header = header;
            // A new group starts open while its items start collapsed.
            this.IsExpanded = true;
            this.ItemsExpanded = false;
        }

        public string Header
        {
            get => PropertyValue(() => Header);
            set => SetPropertyValue(() => Header, value);
        }

        public bool IsExpanded
        {
            get => PropertyValue(() => IsExpanded);
            set => SetPropertyValue(() => IsExpanded, value);
        }

        public bool ItemsExpanded
        {
            get => PropertyValue(() => ItemsExpanded);
            set => SetPropertyValue(() => ItemsExpanded, value);
        }

        public ListCollectionView Items
        {
            get => PropertyValue(() => Items);
            set => SetPropertyValue(() => Items, value);
        }
    }
}
