/*
 * Alignment modes for an array; Undefined, zero, is an unset field's default.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ArrayAlignmentOption
    {
        Undefined = 0,
        Outline,
        InsertionPoint,
        Even,
        Interleaved
    }
}
