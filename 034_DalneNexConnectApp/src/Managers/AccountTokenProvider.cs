using BelviLix.Cloud.Account.Client;
using Microsoft.Win32;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers;
using RenriRix.Interfaces;

namespace DalneNex.Connect.App.Managers
{
    /// <summary>
    /// The catalogue's token for a BelviLix user: the user's cloud account signed in through the
    /// account client, with the sign-in server and account of the user's settings
    /// (LoginApi, AccessItemApi, RoleApi, ClientCredentials, User and Password under AccountRegistryKey).
    /// Without them there is no token; when the sign-in is refused there is none either, and the user is told.
    /// </summary>
    public sealed class AccountTokenProvider : ITokenProvider
    {
        private const string AccountRegistryKey = @"HKEY_CURRENT_USER\SOFTWARE\Welvidor Oy\DalneNex Connect\Account";

        public string GetToken()
        {
            string Setting(string name) => Registry.GetValue(AccountRegistryKey, name, null) as string;

            if (string.IsNullOrEmpty(Setting(nameof(LoginConfiguration.LoginApi))))
            {
                return null;
            }

            LoginResponse response = new AccountClient(new LoginConfiguration
            {
                LoginApi = Setting(nameof(LoginConfiguration.LoginApi)),
                AccessItemApi = Setting(nameof(LoginConfiguration.AccessItemApi)),
                RoleApi = Setting(nameof(LoginConfiguration.RoleApi)),
                ClientCredentials = Setting(nameof(LoginConfiguration.ClientCredentials))
            }).Login(Setting("User"), Setting("Password"));
            if (response.Status == ResponseStatus.Success)
            {
                return response.Result.TokenResponse.GetToken();
            }

            // A sign-in that does not succeed is told as the controller tells its errors, with its code for a token not got.
            ErrorHandler.HandleError(ResourceHandler.GetErrorCode(ResourceCode.ErrorGetTokenFailed), ResourceHandler.GetTextResourceUI(ResourceCode.ErrorGetTokenFailed),
                ResourceHandler.GetTextResourceLog(ResourceCode.ErrorGetTokenFailed) + " (" + response.Status + ")", ResourceCode.ErrorGetTokenFailed.GetErrorLevel(), false);
            return null;
        }
    }
}
