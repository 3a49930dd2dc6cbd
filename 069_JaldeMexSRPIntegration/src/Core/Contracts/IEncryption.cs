#region Using Directives
using System.Security;

#endregion Using Directives

namespace JaldeMex.SRP.Integration.Core.Contracts
{
    /// <summary>
    /// Contract for turning secrets into cipher strings and back; the SecureString overloads exist
    /// so a decrypted secret need not sit in a plain managed string.
    /// </summary>
    public interface IEncryption
    {
        /// <summary>
        /// Decrypt the cipher text
        /// </summary>
        /// <param name="cipher">Encrypted string</param>
        /// <returns>Decrypted string</returns>
        string Decrypt(string cipher);

        /// <summary>
        /// Decrypt the cipher text (SecureString implementation)
        /// </summary>
        /// <param name="cipher">Encrypted string</param>
        /// <returns>Decrypted string</returns>
        SecureString DecryptSecure(string cipher);

        /// <summary>
        /// Encrypt the string
        /// </summary>
        string Encrypt(string plainText);

        /// <summary>
        /// Encrypt the secure string
        /// </summary>
        string EncryptSecure(SecureString value);
    }
}
