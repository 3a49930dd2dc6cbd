namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// View model of a modal dialog.
    /// </summary>
    public class ModalDlgVM : WindowVM
    {
    }
}
