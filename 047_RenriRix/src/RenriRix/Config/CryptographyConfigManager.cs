using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using RenriRix.Utils;

namespace RenriRix.Config
{
    /// <summary>
    /// The RSA public key (XML) that report debug data and stack traces are encrypted with. It is
    /// read from the file PublicKeyFileName beside the assembly; without that file there is no key.
    /// </summary>
    public class CryptographyConfigManager
    {
        public const string PublicKeyFileName = "PublicEncryptionKey.xml";

        internal CryptographyConfigManager() { }

        private string _PublicEncryptionKey;
        public string PublicEncryptionKey
        {
            get
            {
                if (_PublicEncryptionKey == null)
                {
                    var path = Path.Combine(AssemblyInfoHandler.AssemblyDirectory, PublicKeyFileName);
                    _PublicEncryptionKey = File.Exists(path) ? File.ReadAllText(path).Trim() : null;
                }
                return _PublicEncryptionKey;
            }
        }

        public string PublicEncryptionKeyHash => PublicEncryptionKey == null ? null : CreateHash(PublicEncryptionKey);

        /// <summary>SHA-256 of the UTF-8 text as lower-case hex; null for null.</summary>
        public string CreateHash(string text)
        {
            if (text == null) return null;
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
