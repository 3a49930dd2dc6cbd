/*
 * Lists what to do with a window on closing: hide, close or keep open.
 */
namespace RenriRix.Enums
{
    public enum ClosingActionType
    {
        HIDE = 0,
        CLOSE = 1,
        KEEPOPEN = 2
    }
}
