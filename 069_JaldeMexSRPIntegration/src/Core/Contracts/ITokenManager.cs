/*
 * Contract that hands out a SecureToken and triggers a token refresh without returning anything.
 */
#region Using Directives
using JaldeMex.SRP.Integration.Core.Models;
#endregion Using Directives

namespace JaldeMex.SRP.Integration.Core.Contracts
{
    public interface ITokenManager
    {
        SecureToken GetToken();
        void RefreshToken();
    }
}
