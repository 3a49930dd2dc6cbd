using System;
using System.Collections.Generic;

namespace Welvidor.WPFAPI.Data
{
    /// <summary>
    /// A collection whose selected items can be read and watched.
    /// </summary>
    public interface ISelectionObservable<TItem>
    {
        event EventHandler SelectionChanged;

        IList<TItem> SelectedItems { get; }
    }
}
