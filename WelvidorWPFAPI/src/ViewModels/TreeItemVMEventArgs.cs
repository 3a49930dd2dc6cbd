using System;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Names the tree item an event is about.
    /// </summary>
    public class TreeItemVMEventArgs : EventArgs
    {
        public TreeItemVMEventArgs(TreeItemVM item)
        {
            Item = item;
        }

        public TreeItemVM Item { get; }
    }
}
