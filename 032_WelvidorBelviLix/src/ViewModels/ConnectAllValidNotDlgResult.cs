/*
 * Values equal MessageBoxResult Yes, No and Cancel, so a message box result casts directly.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ConnectAllValidNotDlgResult { None = 0, ConnectAll = (int)System.Windows.MessageBoxResult.Yes, ConnectValid = (int)System.Windows.MessageBoxResult.No, DoNotConnect = (int)System.Windows.MessageBoxResult.Cancel };
}
