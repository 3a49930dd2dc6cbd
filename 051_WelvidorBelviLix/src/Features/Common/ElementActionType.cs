/*
 * Actions to take on an element: none, delete or unlink.
 */
namespace Welvidor.BelviLix.Features.Common
{
    public enum ElementActionType
    {
        None,
        Delete,
        Unlink,
    }
}
