/*
 * A tabbed dockable view with four commands that collapse or expand command groups and symbol
 * items. The group commands act only on the selected tab. The symbol commands walk every tab and
 * record the last choice in a static flag that all instances share. InitSymbolItems replays that
 * flag, so a view whose tabs were filled later takes on the last state the user chose.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDockableSchematicView : CRevDockableTabViewVM
    {
        #region constructors

        public CRevDockableSchematicView()
        {
            // Each command wraps a private handler, and the command parameter is ignored.
            CollapseGroupsCmd = new RelayCommand(param => CollapseGroupsCmdExecute(param));
            ExpandGroupsCmd = new RelayCommand(param => ExpandGroupsCmdExecute(param));
            CollapseSymbolsCmd = new RelayCommand(param => CollapseSymbolsCmdExecute(param));
            ExpandSymbolsCmd = new RelayCommand(param => ExpandSymbolsCmdExecute(param));
        }
        #endregion

        #region properties
        public override int ContextMenuId => 1;

        public RelayCommand CollapseGroupsCmd { get; set; }

        public RelayCommand ExpandGroupsCmd { get; set; }

        public RelayCommand CollapseSymbolsCmd { get; set; }

        public RelayCommand ExpandSymbolsCmd { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Call this after Tabs is filled, because the symbol commands iterate the tabs present at
        /// that moment. The flag starts false, so before any expand the call collapses.
        /// </summary>
        public void InitSymbolItems()
        {
            if (symbolItemsExpaded)
            {
                ExpandSymbolsCmd.Execute(null);
            }
            else
            {
                CollapseSymbolsCmd.Execute(null);
            }
        }
        #endregion

        #region private methods
        void CollapseGroupsCmdExecute(object dummy)
        {
            // With no selected tab the command does nothing.
            if (SelectedTab == null)
            {
                return;
            }
            foreach (CRevCommandItemExpanderVM g in SelectedTab.Groups)
            {
                g.IsExpanded = false;
            }
        }

        void ExpandGroupsCmdExecute(object dummy)
        {
            if (SelectedTab == null)
            {
                return;
            }
            foreach (CRevCommandItemExpanderVM g in SelectedTab.Groups)
            {
                g.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collapsing touches only items that have an Image. A group's ItemsExpanded is cleared
        /// only if it holds at least one such item, so groups without imaged items keep their
        /// state.
        /// </summary>
        void CollapseSymbolsCmdExecute(object dummy)
        {
            symbolItemsExpaded = false;
            foreach (CRevDockableTabItemVM tabItem in Tabs)
            {
                foreach (CRevCommandItemExpanderVM itemsGroup in tabItem.Groups)
                {
                    foreach (CRevCommandItemVM item in itemsGroup.Items)
                    {
                        if (item.Image != null)
                        {
                            itemsGroup.ItemsExpanded = false;
                            item.IsExpanded = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expanding is not the mirror of collapsing: it sets every group and every item expanded,
        /// whether or not the item has an Image.
        /// </summary>
        void ExpandSymbolsCmdExecute(object dummy)
        {
            symbolItemsExpaded = true;
            foreach (CRevDockableTabItemVM tabItem in Tabs)
            {
                foreach (CRevCommandItemExpanderVM itemsGroup in tabItem.Groups)
                {
                    itemsGroup.ItemsExpanded = true;
                    foreach (CRevCommandItemVM item in itemsGroup.Items)
                    {
                        item.IsExpanded = true;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Static, so the choice is shared by all instances for the life of the process.
        /// </summary>
        private static bool symbolItemsExpaded = false;
        
    }
}
