using System.Security;
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.oAuth.Contracts;
using JaldeMex.SRP.Integration.Persistence.Contracts;
using JaldeMex.SRP.Integration.Core.Contracts;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// Provides a persisted token manager.
    /// </summary>
    public sealed class PersistentTokenManager : TokenManager
    {
        /// <summary>
        /// One fixed file name is used regardless of client id or version. Unlike the registration
        /// file, a saved token is shared by every context that uses the same store.
        /// </summary>
        private const string KEY_FILE = "SE.BLM.dat";
        private readonly IEncryption _encryptor;
        private IPersistenceStore _persistenceStore=null;

        /// <summary>
        /// Intializes a new instance of <see cref="PersistentTokenManager"/> with provided authentication service, client credentials and persistence store.
        /// </summary>
        /// <param name="authenticationService"></param>
        /// <param name="credentials"></param>
        /// <param name="persistenceStore"></param>
        public PersistentTokenManager(AuthenticationService authenticationService, ClientCredentials credentials, IPersistenceStore persistenceStore)
            :base(authenticationService,credentials)
        {
            _persistenceStore = persistenceStore;
            _encryptor=new DPAPIEncryption();
        }


        /// <summary>
        /// Gets the token stored. If it is expired, it will get a new token from the server with the help of refresh token.
        /// </summary>
        /// <returns></returns>
        public override SecureToken GetToken()
        {
            // A missing file yields null, which BLMAuthentication takes as the signal to sign in
            // again.
            if (!_persistenceStore.Exists(KEY_FILE))
                return null;

            string jsonData = this._persistenceStore.Read(KEY_FILE);
            // IPersistenceStore encrypts and decrypt based on the configuration. we will not use it here.
            var token = JsonConvert.DeserializeObject<Token>(_encryptor.Decrypt(jsonData));
            // A stored JSON null deserialises to null and is treated as no token. The token is
            // otherwise returned as read, and renewal happens only through RefreshToken.
            if (token == null)
                return null;
            return TokenConverter.ToSecureToken(token);
        }

        /// <summary>
        /// Saves the provided JSON token.
        /// </summary>
        /// <param name="jsonToken"></param>
        protected internal override void SaveToken(string jsonToken)
        {
            // Any previous token is overwritten. RefreshToken in the base class relies on this to
            // replace the stored token.
            _persistenceStore.Write(KEY_FILE, _encryptor.Encrypt(jsonToken));
        }

    }
}
