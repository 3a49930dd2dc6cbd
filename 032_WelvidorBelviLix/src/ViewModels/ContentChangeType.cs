/*
 * ITEM aliases SelectionChanged; both are 1, so they compare equal.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ContentChangeType
    {
        None,
        SelectionChanged,
        ITEM = SelectionChanged
    }
}
