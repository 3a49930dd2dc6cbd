/*
 * Specialises the generic input dialog view model for int values.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public class CRevIntInputDlgVM : CRevInputDlgVM<int>
    {
        public CRevIntInputDlgVM()
        {
        }
    }
}
