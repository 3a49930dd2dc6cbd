namespace Welvidor.WPFAPI.ViewModels.Dialogs
{
    /// <summary>
    /// A progress display advanced one step at a time.
    /// </summary>
    public interface IProgressStepper
    {
        void Step();
    }
}
