// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: how an application is registered.
namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public enum ModeEnumeration
    {
        None,
        Trial,
        EnterpriseWithValidity
    }
}
