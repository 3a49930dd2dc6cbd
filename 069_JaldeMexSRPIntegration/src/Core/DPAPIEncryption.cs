using JaldeMex.SRP.Integration.Core.Contracts;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace JaldeMex.SRP.Integration.Core
{
    /// <summary>
    /// Data is bound to the current Windows user, so a cipher made by one user cannot be decrypted
    /// by another.
    /// </summary>
    public class DPAPIEncryption : IEncryption
    {
        /// <summary>
        /// Encrypts a string obtained from input and returns a Base-64 cipher based on the data protection API. 
        /// </summary>
        /// <param name="plainText">Required : The plain text input</param>
        /// <returns>The encrypted input</returns>
        public string Encrypt(string plainText)
        {
            if (plainText == null) throw new ArgumentNullException(nameof(plainText));
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(plainText), null,
                DataProtectionScope.CurrentUser));
        }
        /// <summary>
        /// Decrypts the cipher date to plain text 
        /// </summary>
        /// <param name="cipher">Required : The encrypted input in base 64 format </param>
        /// <returns>Decrypted plain text</returns>
        public string Decrypt(string cipher)
        {
            if (cipher == null) throw new ArgumentNullException(nameof(cipher));
            var data = ProtectedData.Unprotect(Convert.FromBase64String(cipher), null, DataProtectionScope.CurrentUser);
            return Encoding.Unicode.GetString(data);
        }

        /// <summary>
        /// Encrypts a SecureString instance passed as input
        /// </summary>
        /// <param name="value">Required : The SecureString input</param>
        /// <returns>The encrypted value string in bytes </returns>
        public string EncryptSecure(SecureString value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            // Copies the secret into unmanaged memory; the finally block zeroes and frees it even
            // if encryption throws.
            var plainTextBytesRef = Marshal.SecureStringToCoTaskMemUnicode(value);
            try
            {
                var stringLength = value.Length;
                var stringArr = new char[stringLength];
                Marshal.Copy(plainTextBytesRef, stringArr, 0, value.Length);
                // Characters are encoded as UTF-16, the same encoding Decrypt and DecryptSecure
                // read back.
                var result = ProtectedData.Protect(Encoding.Unicode.GetBytes(stringArr), null,
                        DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(result);
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(plainTextBytesRef);
            }
        }

        /// <summary>
        /// Decrypts the secure string
        /// </summary>
        /// <param name="cipher">Encrypted bytes in base 64 format</param>
        /// <returns>SecureString object</returns>
        public SecureString DecryptSecure(string cipher)
        {
            if (cipher == null) throw new ArgumentNullException(nameof(cipher));
            var data = ProtectedData.Unprotect(Convert.FromBase64String(cipher), null, DataProtectionScope.CurrentUser);
            var ss = new SecureString();
            // Stride is bytes per character; UTF-16 gives 2, so 10 bytes yield 5 characters read 2
            // bytes at a time. An empty plain text gives zero characters and the division throws.
            var numCharacters = Encoding.Unicode.GetCharCount(data);
            var stride = data.Length / numCharacters;
            for (var i = 0; i < numCharacters; i++)
                ss.AppendChar(Encoding.Unicode.GetChars(data, i * stride, stride)[0]);
            // Made read-only so callers cannot change the decrypted secret.
            ss.MakeReadOnly();
            return ss;
        }

        private const DataProtectionScope Scope = DataProtectionScope.CurrentUser;
    }
}
