using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Editing interface for UI (ListBox etc)
    /// </summary>
    public interface IRevEditableItemVM
    {
        /// <summary>
        /// Runs when the user starts editing an item in a list.
        /// </summary>
        ICommand EditCommand { get; set; }
    }
}
