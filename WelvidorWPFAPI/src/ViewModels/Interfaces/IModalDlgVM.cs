namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// The view model of a modal dialog.
    /// </summary>
    public interface IModalDlgVM
    {
    }
}
