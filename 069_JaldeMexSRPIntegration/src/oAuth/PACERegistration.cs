using System;
using System.Security;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.oAuth.Contracts;
using JaldeMex.SRP.Integration.oAuth.Models;
using JaldeMex.SRP.Integration.Persistence.Contracts;
using Newtonsoft.Json;
using JaldeMex.SRP.Integration.Core.Contracts;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// Provides the methods to Register the given application.
    /// </summary>
    public class PACERegistration
    {
        #region fields

        private readonly IPersistenceStore _persistenceStore;
        private readonly AuthenticationHandler _authenticationBase;
        private readonly IEncryption _encryptionRoutine;

        #endregion fields

        #region properties

        /// <summary>
        /// Represent the delegate to handle the registration the event.
        ///  </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void RegistrationEventHandler(object sender, RegistrationEventArgs e);

        /// <summary>
        /// Occur when the registration is completed.
        /// </summary>

        public event RegistrationEventHandler OnRegistrationCompleted;

        #endregion properties

        #region constructor

        /// <summary>
        /// Intializes a new instance of <see cref="PACERegistration"/> with provided oauth handler and persistence store.
        /// </summary>
        /// <param name="authenticationHandler"></param>
        /// <param name="persistenceStore"></param>
        public PACERegistration(AuthenticationHandler authenticationHandler, IPersistenceStore persistenceStore)
        {
            // The store is checked before the handler, so when both are null the persistenceStore
            // exception is the one thrown.
            if (persistenceStore == null)
            {
                throw new ArgumentNullException("persistenceStore");
            }
            _persistenceStore = persistenceStore;

            if (authenticationHandler == null)
            {
                throw new ArgumentNullException("authenticationBase");
            }
            _authenticationBase = authenticationHandler;
            // The profile is always encrypted by this instance, whatever encryption the store
            // itself is configured with.
            _encryptionRoutine = new DPAPIEncryption();
        }

        #endregion constructor

        #region methods

        /// <summary>
        /// Initiate registration operation.
        /// </summary>
        public virtual void Register()
        {
            // Every exception from sign-in, the profile fetch, the write or deserialisation ends
            // here as a Failure event carrying the exception message. Nothing is rethrown, so
            // callers learn the outcome only through OnRegistrationCompleted.
            try
            {
                // Interactions with the usernameand password are done within oAuth LoginPage
                // Get ticket from oAuth Login Page
                SecureString userId = _authenticationBase.GetUserId();
                // // Get User information
                SecureString userInfo = _authenticationBase.GetUser(userId);
                // An empty profile is reported as Failure and nothing is written, so
                // IsApplicationRegistered stays false.
                if(string.IsNullOrEmpty(userInfo.UnWrap()))
                {
                    if (OnRegistrationCompleted != null)
                    {
                        OnRegistrationCompleted(this,
                            new RegistrationEventArgs(RegistrationResult.Failure, AppResources.Ex_Msg_Unable_To_Authenticate));
                    }
                    return;
                }
                //encrypt the userInfo and save the value in for future use.
                _persistenceStore.Write(RegistrationFileName(), _encryptionRoutine.Encrypt(userInfo.UnWrap()));
                // The file is written before the event is raised, so a subscriber already sees
                // IsApplicationRegistered as true. If the JSON below fails to deserialise, the
                // file stays written but the catch reports Failure.
                if(OnRegistrationCompleted!=null)
                {
                    OnRegistrationCompleted(this, new RegistrationEventArgs(RegistrationResult.Success, JsonConvert.DeserializeObject<User>(userInfo.UnWrap())));
                }
                
            }
            catch(Exception ex)
            {
                if (OnRegistrationCompleted != null)
                {
                    OnRegistrationCompleted(this, new RegistrationEventArgs(RegistrationResult.Failure,ex.Message));
                }
                  
            }
        }

        /// <summary>
        ///  Indicates whether the application is registered or not.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsApplicationRegistered()
        {
            // Only the file's presence counts; its contents are not read or decrypted.
            return _persistenceStore.Exists(RegistrationFileName());
        }

        /// <summary>
        /// Gets the registration file name.
        /// </summary>
        /// <returns></returns>
        private string RegistrationFileName()
        {
            return String.Format("{0}.{1}.dat", _authenticationBase.ApplicationContext.ClientCredentials.ClientId, _authenticationBase.ApplicationContext.Version);
        }

        #endregion methods
    }
}
