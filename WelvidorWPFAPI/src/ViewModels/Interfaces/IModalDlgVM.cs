using System.Windows;

namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// The view model of a modal dialog: the window showing it and the result it closed with.
    /// </summary>
    public interface IModalDlgVM
    {
        int DialogResult { get; set; }

        Window HostWindow { get; set; }
    }
}
