/*
 * Specialises the generic input dialog view model for double values.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDoubleInputDlgVM : CRevInputDlgVM<double>
    {
        public CRevDoubleInputDlgVM()
        {
        }
    }
}
