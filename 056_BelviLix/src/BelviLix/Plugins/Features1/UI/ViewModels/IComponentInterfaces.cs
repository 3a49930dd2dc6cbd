/*
 * Declares two parameterless delegates and an interface for a view model exposing button text, a
 * text field and a button command.
 */
namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public delegate void CheckEventHandler();
    public delegate void UpdateEventHandler();

    public interface IRevEditAndButtonVM
    {
        string ButtonText { get; set; }
        string TextField { get; set; }
        System.Windows.Input.ICommand ButtonCommand { get; set; }
    }
}
