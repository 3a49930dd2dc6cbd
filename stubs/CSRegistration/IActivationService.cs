// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: an application's activation.
using System;

namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public interface IActivationService
    {
        event EventHandler<EventArgs> ActivationSucceeded;

        string ApplicationId { get; }

        IRegistrationService RegistrationService { get; }

        IActivationState State { get; }

        bool Activate(string activationCode);

        void ExtendKeyValidity();

        void IncrementLaunchCount();

        void MigrateLicenseKey(string oldApplicationId);

        void Reinitialize();

        void SendValidationInformation(bool validate, string key);
    }
}
