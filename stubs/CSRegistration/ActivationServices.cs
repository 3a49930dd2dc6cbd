// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: hands out an activation for a sign-in token; the stand-in's activation is never activated.
using System;

namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public class ActivationServices
    {
        private static readonly ActivationServices instance = new ActivationServices();

        public static ActivationServices Instance
        {
            get { return instance; }
        }

        public IActivationService GetActivationService(string authenticationToken)
        {
            return new NotActivatedService(authenticationToken);
        }

        private class NotActivatedService : IActivationService, IActivationState
        {
            public NotActivatedService(string token) { LicenseKey = token; }

            public event EventHandler<EventArgs> ActivationSucceeded { add { } remove { } }

            public string ApplicationId { get { return null; } }

            public IRegistrationService RegistrationService { get { return null; } }

            public IActivationState State { get { return this; } }

            public string LicenseKey { get; private set; }

            public ModeEnumeration RegistrationMode { get { return ModeEnumeration.None; } }

            public DateTime MaximumDate { get { return DateTime.MinValue; } }

            public int MaximumLaunch { get { return 0; } }

            public int RemainingCount { get { return 0; } }

            public bool Activate(string activationCode) { return false; }

            public void ExtendKeyValidity() { }

            public void IncrementLaunchCount() { }

            public void MigrateLicenseKey(string oldApplicationId) { }

            public void Reinitialize() { }

            public void SendValidationInformation(bool validate, string key) { }
        }
    }
}
