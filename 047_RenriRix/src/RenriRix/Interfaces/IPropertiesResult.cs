/*
 * Declares the success flag of a product properties browse result.
 */
namespace RenriRix.Interfaces
{
    public interface IPropertiesResult
    {
        bool Success { get; }
    }
}
