/*
 * Compares two list items by Priority and negates the result when built with ascending false, so
 * one comparer type serves both sort directions; both items must be non-null.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Orders list items by their Priority, ascending or descending.
    /// </summary>
    public class PriorityComparer : IComparer<SimpleItemVM>
    {
        private readonly bool ascending;

        public PriorityComparer(bool ascending)
        {
            this.ascending = ascending;
        }

        public int Compare(SimpleItemVM x, SimpleItemVM y)
        {
            int order = x.Priority.CompareTo(y.Priority);
            return ascending ? order : -order;
        }
    }
}
