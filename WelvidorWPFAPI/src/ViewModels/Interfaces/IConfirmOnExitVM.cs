namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// A view model that is asked before its window closes; false keeps the window open.
    /// </summary>
    public interface IConfirmOnExitVM
    {
        bool ConfirmOnOK();

        bool ConfirmOnCancel();
    }
}
