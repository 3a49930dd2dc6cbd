/*
 * Declares the success flag of a custom browse result.
 */
namespace RenriRix.Interfaces
{
    public interface ICustomResult
    {
        bool Success { get; }
    }
}
