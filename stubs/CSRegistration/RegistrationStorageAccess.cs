// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: the registration store's mode.
namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public static class RegistrationStorageAccess
    {
        public static PersistentEnumeration PersistentMode { get; set; }
    }
}
