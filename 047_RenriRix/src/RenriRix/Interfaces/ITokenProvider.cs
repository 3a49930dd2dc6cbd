/*
 * Declares a source that returns a token string on request.
 */
namespace RenriRix.Interfaces
{
    public interface ITokenProvider
    {
        string GetToken();
    }
}
