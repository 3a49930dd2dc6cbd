/*
 * Two-valued registration outcome: Success has underlying value zero, Failure has one.
 */
namespace JaldeMex.SRP.Integration.Core
{
    public enum RegistrationResult
    {
        Success,
        Failure
    }
}
