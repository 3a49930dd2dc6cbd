namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// How the host's own dialog, run from a view model, was closed.
    /// </summary>
    public enum RevExternalDialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }
}
