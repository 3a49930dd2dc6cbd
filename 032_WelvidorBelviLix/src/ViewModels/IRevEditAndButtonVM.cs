/*
 * A text field with a button whose caption and command are settable.
 */
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevEditAndButtonVM
    {
        string ButtonText { get; set; }
        string TextField { get; set; }
        ICommand ButtonCommand { get; set; }
    }
}
