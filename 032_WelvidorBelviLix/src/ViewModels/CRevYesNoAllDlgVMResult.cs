
/*
 * Yes/no answers with to-all variants; None, zero, is the default value.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum CRevYesNoAllDlgVMResult
    {
        None,
        Yes,
        YesToAll,
        No,
        NoToAll
    }
}
