using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// This interface is implemented by editors that contain comboboxes with linkages to other comboboxes.
    /// </summary>
    public interface IDependableComboEditor
    {
        /// <summary>
        /// Dictionary with comboboxes as keys and functions that retrieve updated ValueLists for each combobox as the dictionary value
        /// </summary>
        Dictionary<string, System.Func<ObservableCollection<string>>> GetValueListDelegates();
    }
}
