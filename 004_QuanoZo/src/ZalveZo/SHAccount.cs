using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using BelviLix.Cloud.Account.Client;
using BelviLix.Cloud.Account.Client.SupportHanger;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// Binary serializable; field names and types are part of the stored form.
    /// </summary>
    [Serializable]
    public class SHAccount
    {
        public int ComputerCode;
        public string Account;
        public string Password;

        public SHAccount(int computerCode, string account, string password)
        {
            ComputerCode = computerCode;
            Account = account;
            Password = password;
        }

        /// <summary>The account server signed in to (a setting; tests point it at this machine).</summary>
        public static LoginConfiguration LoginServer = Server.Production;

        /// <summary>Where a remembered account is kept.</summary>
        public static string AccountFileName() => Path.Combine(SHCommonSettings.SHAppDataPath ?? Path.GetTempPath(), "SH_account.dat");

        /// <summary>
        /// Signs in to the cloud account. On success it adds the codes of the manufacturers the
        /// account may use, and gives whether it may calculate in the cloud, the user's id and the
        /// session token; otherwise those stay empty.
        /// </summary>
        public static ResponseStatus PrivateDBFromServer(string account, string password, List<string> manufacturerCodes,
            out bool isPrivate, out string userID, out string token)
        {
            isPrivate = false;
            userID = null;
            token = null;
            LoginResponse response = new AccountClient(LoginServer).Login(account, password);
            if (response.Status != ResponseStatus.Success)
                return response.Status;
            SupportHangerAccessContent content = response.GetAccessContent(LoginResponseExtension.SupportHangerAccessName);
            if (content != null)
                manufacturerCodes.AddRange(content.Manufacturers.Select(m => m.Id));
            isPrivate = response.SupportHangerComputingEnabled();
            userID = response.Result.UserAccessItems.UserIdentifier.ToString();
            token = response.Result.TokenResponse.GetToken();
            return ResponseStatus.Success;
        }

        /// <summary>Remembers the account for the next start.</summary>
        public static void Serialize(SHAccount account)
        {
            using (FileStream stream = new FileStream(AccountFileName(), FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, account);
            }
        }

        /// <summary>Forgets the remembered account.</summary>
        public static void RemoveAccount()
        {
            if (File.Exists(AccountFileName()))
                File.Delete(AccountFileName());
        }
    }
}
