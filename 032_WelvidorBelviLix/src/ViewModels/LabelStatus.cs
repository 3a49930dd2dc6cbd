/*
 * Label states with spaced codes: All 100, Varies 102, Deleted 200, New 300.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum LabelStatus
    {
        None = 0,
        All = 100,
        Varies = 102,
        Deleted = 200,
        New = 300
    }
}
