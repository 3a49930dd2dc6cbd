using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// The items of a tree level: an observable collection that can also be sorted (by the items'
    /// own order, their first text), filled from a list and walked.
    /// </summary>
    public class TreeItemCollection : ObservableCollection<TreeItemVM>
    {
        public void Sort()
        {
            List<TreeItemVM> sorted = this.OrderBy(item => item).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int from = IndexOf(sorted[i]);
                if (from != i)
                    Move(from, i);
            }
        }

        public void AddRange(IEnumerable<TreeItemVM> items)
        {
            foreach (TreeItemVM item in items)
                Add(item);
        }

        public void ForEach(Action<TreeItemVM> action)
        {
            foreach (TreeItemVM item in this.ToList())
                action(item);
        }
    }
}
