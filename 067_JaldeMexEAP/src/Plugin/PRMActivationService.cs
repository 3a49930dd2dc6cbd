/*
 * Provides an IActivationService whose activation state is fixed rather than checked: the
 * authentication token from sign-in becomes the license key, and limits, dates and counts are
 * constants or derived from the current time. The public constructor chains to the private one to
 * store the identifier and key. InitActivationService then sets the storage mode, builds the state
 * and creates the RegistrationService. Activate raises ActivationSucceeded and reports success
 * whatever code it receives, and the remaining interface members either do nothing or throw
 * NotImplementedException.
 */
#region using Directives

using System;
using System.Linq;
using JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration;
using JaldeMex.EAP.Plugin.Resources;

#endregion using Directives

namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// class PrmActivationService
    /// </summary>
    public class PRMActivationService : IActivationService
    {
        #region class PrmActivationState 

        /// <summary>
        /// class PrmActivationState
        /// </summary>
        class PRMActivationState : IActivationState
        {
            /// <summary>
            /// Activate license key
            /// </summary>
            /// <param name="authenticationToken"></param>
            public void ActivateLicense(string authenticationToken)
            {
                // Stores the token unchanged, so LicenseKey equals whatever sign-in produced,
                // including null when a null token is passed.
                LicenseKey = authenticationToken;
            }
            /// <summary>
            /// The License Key
            /// </summary>
            public string LicenseKey
            {
                get { return this.licenseKey; }
                private set { this.licenseKey = value; }
            }
            /// <summary>
            /// License key placeholder
            /// </summary>
            private string licenseKey = string.Empty;

            /// <summary>
            /// Type of activation (limited validity or subscription) decided in 
            /// back office
            /// </summary>
            public ModeEnumeration RegistrationMode
            {
                get
                {
                    // Always EnterpriseWithValidity; the mode is not read from any stored
                    // registration.
                    ModeEnumeration mode = ModeEnumeration.EnterpriseWithValidity;
                    return mode;
                }
            }

            /// <summary>
            /// End date of license key 
            /// </summary>
            public System.DateTime MaximumDate
            {
                get
                {
                    // Computed on every read, so the end date is always one year after the current
                    // moment and moves forward with the clock: read on a given day, it returns
                    // that day plus 365 days at the same time of day.
                    DateTime dateTime = System.DateTime.Now.AddDays(365);
                    return dateTime;
                }
            }

            /// <summary>
            /// Trial period duration
            /// </summary>  
            public static int TrialPeriodDuration
            {
                get
                {
                    // Returns int.MaxValue, the largest int, as do MaximumLaunch and
                    // RemainingCount; because it is static, TrialPeriodDuration is reached through
                    // the class and not through an instance.
                    int max = int.MaxValue;

                    return max;
                }
            }
            /// <summary>
            /// Maximum number of launches
            /// </summary>
            public int MaximumLaunch
            {
                get
                {
                    int maximumLaunch = int.MaxValue;

                    return maximumLaunch;
                }
                
            }

            /// <summary>
            /// Remaining count of total possible activations
            /// </summary>
            public int RemainingCount
            {
                get 
                {

                    int remainCount = int.MaxValue;

                    return remainCount;
                }
            }
        }
        #endregion class PrmActivationState 


        #region Attributes
        /// <summary>
        /// to store application state using internal class
        /// </summary>
        PRMActivationState state;

        /// <summary>
        /// RegistrationService object
        /// </summary>
        RegistrationService registrationService = null;

        /// <summary>
        /// Application identifier
        /// </summary>
        private readonly string applicationId;

        /// <summary>
        /// security password
        /// </summary>
        private readonly int secureKey;

        #endregion

        /// <summary>
        /// Gets the user name.
        /// </summary>
        /// <value>
        /// The user name.
        /// </value>
        public static string UserName { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="PRMActivationService"/> class.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="secureKey">The secure key.</param>
        /// <param name="language">The language.</param>
        /// <param name="regVersion">The reg version.</param>
        private PRMActivationService(string applicationId, int secureKey, string language, string regVersion)
        {
            // Only stores the identifier and key; the public constructor completes setup through
            // InitActivationService.
            this.applicationId = applicationId;
            this.secureKey = secureKey;
            // ToString is called on language and regVersion, so a null value for either throws
            // NullReferenceException before any state is built.
            Console.WriteLine(language.ToString());
            Console.WriteLine(regVersion.ToString());
            
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PRMActivationService"/> class.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="secureKey">The secure key.</param>
        /// <param name="language">The language.</param>
        /// <param name="regVersion">The reg version.</param>
        /// <param name="authenticationToken">The authentication token.</param>
        public PRMActivationService(string applicationId, int secureKey, string language, string regVersion, string authenticationToken)
            : this(applicationId, secureKey, language, regVersion)
        {
            // Runs after the private constructor has set the readonly fields, so by the time the
            // object is returned, state and registrationService are both non-null.
            InitActivationService(applicationId, secureKey, language, regVersion, authenticationToken);
        }

        /// <summary>
        /// Initializes the activation service.
        /// </summary>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="secureKey">The secure key.</param>
        /// <param name="language">The language.</param>
        /// <param name="regVersion">The reg version.</param>
        /// <param name="authenticationToken">The authentication token.</param>
        private void InitActivationService(string applicationId, int secureKey, string language, string regVersion, string authenticationToken)
        {
            // The persistence mode is set on RegistrationStorageAccess, a static member shared by
            // everything in the process, before the RegistrationService is created.
            RegistrationStorageAccess.PersistentMode = PersistentEnumeration.Value;
            state = new PRMActivationState();
            state.ActivateLicense(authenticationToken);

            // The same four arguments given to the constructor are passed through; secureKey is
            // also kept in its readonly field.
            registrationService = new RegistrationService(applicationId, secureKey, language, regVersion);
        }

        /// <summary>
        /// Allows to perform license key activation 
        /// Fires the ActivationSucceeded event if key is valid
        /// Returns true if activation has succeeded
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public bool Activate(string activationCode)
        {
            // The activation code is never examined; subscribers are notified only if any are
            // attached, and true is returned in every case.
            if (ActivationSucceeded != null)
            {
                EventArgs eventArgs = new EventArgs();
                ActivationSucceeded(this, eventArgs);
            }
            return true;
        }

        /// <summary>
        /// Occurs when [activation succeeded].
        /// </summary>
        public event EventHandler<EventArgs> ActivationSucceeded;

        /// <summary>
        /// Gets the application identifier.
        /// </summary>
        /// <value>
        /// The application identifier.
        /// </value>
        public string ApplicationId { get { return applicationId; } }

        /// <summary>
        /// Gets the registration service.
        /// </summary>
        /// <value>
        /// The registration service.
        /// </value>
        public IRegistrationService RegistrationService { get { return registrationService; } }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public IActivationState State { get { return state; } }

        #region NotImplementedRegion

        /// <summary>
        /// Extends the key validity.
        /// </summary>
        /// <exception cref="System.NotImplementedException"></exception>
        public void ExtendKeyValidity()
        {
            // Unlike the other members below, which return without doing anything, this one
            // throws, so callers must not invoke it on this service.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Increments the launch count.
        /// </summary>
        public void IncrementLaunchCount()
        {
            //does nothing we don't count with PRM platform
        }

        /// <summary>
        /// To handle the migration of license key from old application identifier to the new one if the keys are the same
        /// </summary>
        /// <param name="oldApplicationId"></param>
        public void MigrateLicenseKey(string oldApplicationId)
        {
            //do nothing
        }

        /// <summary>
        /// Reinitializes the service.
        /// </summary>
        public void Reinitialize()
        {
            //do nothing
        }

        /// <summary>
        /// Sends the validation information.
        /// </summary>
        /// <param name="validate">if set to <c>true</c> [validate].</param>
        /// <param name="key">The key.</param>
        public void SendValidationInformation(bool validate, string key)
        {
        }

        #endregion NotImplementedRegion NotImplementedRegion
    }
}
