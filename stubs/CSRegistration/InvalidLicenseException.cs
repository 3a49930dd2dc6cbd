// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: thrown when the user is not registered.
using System;

namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException() : base("The application is not registered.") { }
    }
}
