// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: where registration data is kept.
namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public enum PersistentEnumeration
    {
        File,
        Value
    }
}
