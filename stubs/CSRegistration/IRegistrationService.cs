// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: the user's registration.
namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public interface IRegistrationService
    {
    }
}
