/*
 * Shows a caller's list through a ListCollectionView and exposes the view's current item, cast to
 * T, as SelectedElem.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for a window showing a list of elements.
    /// </summary>
    /// <typeparam name="T">Element type.</typeparam>
    public class CRevElementListVM<T> : WindowVM
    {
        public ListCollectionView Elements
        {
            get { return PropertyValue(() => Elements); }
            private set { SetPropertyValue(() => Elements, value); }
        }

        public T SelectedElem
        {
            get
            {
                // Gives default(T) when there is no current item, for example when the list is
                // empty.
                if (Elements != null && Elements.CurrentItem != null)
                {
                    return (T)Elements.CurrentItem;
                }
                return default(T);
            }
        }

        /// <summary>
        /// Constuctor 1.
        /// </summary>
        public CRevElementListVM(List<T> items)
        {
            // Checked here because ListCollectionView needs a source list.
            if (items == null)
                throw new ArgumentNullException("items");

            Elements = new ListCollectionView(items);
        }
    }
}
