namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for number inputs.
    /// </summary>
    public class CRevNumberInputDlgVM
        : CRevInputDlgVM<double>
    {
        /// <summary>
        /// All behaviour comes from the generic input dialog with a double value.
        /// </summary>
        public CRevNumberInputDlgVM() : base()
        {
        }
    }
}
