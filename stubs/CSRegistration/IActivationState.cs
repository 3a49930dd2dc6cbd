// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: the state of an activation.
using System;

namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public interface IActivationState
    {
        string LicenseKey { get; }

        ModeEnumeration RegistrationMode { get; }

        DateTime MaximumDate { get; }

        int MaximumLaunch { get; }

        int RemainingCount { get; }
    }
}
