// Stand-in for the in-house registration library (JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration), which no registry serves: registers nobody.
namespace JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration
{
    public class RegistrationService : IRegistrationService
    {
        public RegistrationService(string applicationId, int secureKey, string language, string registrationVersion)
        {
        }
    }
}
