using System;
using System.Security;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.oAuth.Contracts;
using JaldeMex.SRP.Integration.oAuth.Models;
using JaldeMex.SRP.Integration.Persistence.Contracts;
using JaldeMex.SRP.Integration.Core.Contracts;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// Provides methods to authenticate the applications
    /// </summary>
    public sealed class BLMAuthentication
    {
         #region fields

        private readonly IPersistenceStore _persistenceStore;
        private readonly AuthenticationHandler _authenticationBase;
        private readonly AuthenticationService _authenticationService;
        private readonly IEncryption _encryptionRoutine;

        #endregion fields

        #region properties

        /// <summary>
        /// Represent the delegate to handle the token event.
        ///  </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void BLMAuthenticationEventHandler(object sender, BLMAuthenticationEventArgs e);

        /// <summary>
        /// Occur when the token is retrieved.
        /// </summary>
        public event BLMAuthenticationEventHandler OnBLMAuthenticationCompleted;

        #endregion properties

        #region constructor

        /// <summary>
        /// Initializes a new instance of <see cref="BLMAuthentication"/> with registration parameters and persistence store.
        /// </summary>
        /// <param name="registrationParameters">registration parameters</param>
        /// <param name="persistenceStore">persistence store</param>
        public BLMAuthentication(ApplicationContext registrationParameters, IPersistenceStore persistenceStore)
        {
            // registrationParameters is read before any argument check, so it must not be null.
            _authenticationService = new DCESAuthenticationServiceFactory(registrationParameters.DeploymentEnvironment).Create();
            // The handler and every token manager created below share this one service instance.
            _authenticationBase = new AuthorizeCodeGrantAuthentication(registrationParameters, _authenticationService);
            if (persistenceStore == null)
            {
                throw new ArgumentNullException("persistenceStore");
            }
            _persistenceStore = persistenceStore;
            _encryptionRoutine = new DPAPIEncryption();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="BLMAuthentication"/> with registration parameters,authentication factory and persistence store.
        /// </summary>
        /// <param name="registrationParameters">registration parameters</param>
        /// <param name="authenticationFactory">authentication factory</param>
        /// <param name="persistenceStore">persistence store</param>
        public BLMAuthentication(ApplicationContext registrationParameters, IAuthenticationServiceFactory authenticationFactory, IPersistenceStore persistenceStore)
        {
            _authenticationService = authenticationFactory.Create();
            _authenticationBase = new AuthorizeCodeGrantAuthentication(registrationParameters, _authenticationService);
            if (persistenceStore == null)
            {
                throw new ArgumentNullException("persistenceStore");
            }
            _persistenceStore = persistenceStore;
            _encryptionRoutine = new DPAPIEncryption();
        }
        #endregion constructor

        #region methods

        /// <summary>
        /// Gets the Access Token.
        /// </summary>
        /// <returns></returns>
        public ITokenManager GetToken()
        {
            // Connectivity is required even when a saved token exists, so a stored token is not
            // returned while offline.
            if(!NetworkValidator.IsInternetAvailable())
            {
                throw new InvalidOperationException(AppResources.Ex_Msg_Unable_To_Connect);
            }
            // A token read back from the store short-circuits the flow, and no login window is
            // opened.
            TokenManager tokenManager = CreateTokenManager();
            if (tokenManager is PersistentTokenManager)
                return tokenManager;

            SecureString userId = _authenticationBase.GetUserId();
            SecureString strToken = _authenticationBase.GetAuthenticationToken(userId);
            // An empty token from the exchange is raised as a plain Exception, not
            // InvalidOperationException.
            if (strToken.IsNullOrEmpty())
            {
                throw new Exception(AppResources.Ex_Msg_Unable_To_Authenticate);
            }
            // With no subscriber, the token just obtained is given to the in-memory manager.
            if (OnBLMAuthenticationCompleted != null)
            {
                var eventArgs = new BLMAuthenticationEventArgs();
                OnBLMAuthenticationCompleted(this, eventArgs);
                // SaveToken defaults to false. Only a subscriber that sets it to true switches to
                // the persisted manager, which writes the encrypted token file. Otherwise the
                // in-memory manager from CreateTokenManager is kept.
                tokenManager = eventArgs.SaveToken ? new PersistentTokenManager(_authenticationService, _authenticationBase.ApplicationContext.ClientCredentials, _persistenceStore) : tokenManager;
            }
            tokenManager.SaveToken(strToken.UnWrap());
            return tokenManager;
        }

        /// <summary>
        /// Gets the valid token manager.
        /// </summary>
        /// <returns></returns>
        private TokenManager CreateTokenManager()
        {
            // The persisted manager is preferred. Probing it decrypts the token file, and a
            // missing file or a JSON null falls back to the in-memory manager.
            TokenManager tokenManager = new PersistentTokenManager(_authenticationService, _authenticationBase.ApplicationContext.ClientCredentials, _persistenceStore);
            if (tokenManager.GetToken() == null)
            {
                tokenManager = new MemTokenManager(_authenticationService, _authenticationBase.ApplicationContext.ClientCredentials);
            }
            return tokenManager;

        }

        #endregion methods
    }
}
