/*
 * Declares a callback that closes a window with a given ClosingActionType.
 */
namespace RenriRix.Handlers
{
    internal delegate void CloseWindowDelegate(RenriRix.Enums.ClosingActionType type);
}
