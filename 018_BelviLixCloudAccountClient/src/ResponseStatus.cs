/*
 * Outcome of Login; only Success comes with a populated Result.
 */
namespace BelviLix.Cloud.Account.Client
{
    public enum ResponseStatus
    {
        Success,
        InvalidUsernameOrPassword,
        NetworkError,
        InternalServerError,
        Others
    }
}
