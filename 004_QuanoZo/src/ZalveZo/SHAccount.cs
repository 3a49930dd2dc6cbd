using System;
using System.Runtime.Serialization.Formatters.Binary;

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
    }
}
