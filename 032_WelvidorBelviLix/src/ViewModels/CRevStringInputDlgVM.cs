namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for string inputs.
    /// </summary>
    public class CRevStringInputDlgVM
        : CRevInputDlgVM<string>
    {
        /// <summary>
        /// All behaviour comes from the generic input dialog with a string value.
        /// </summary>
        public CRevStringInputDlgVM() : base()
        {
        }
    }
}
