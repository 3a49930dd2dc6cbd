using BelviLix.Plugins.Models.Provision;

namespace BelviLix.Plugins.Services
{
    /// <summary>Platform side of the provision-for-void application: reads provisions and inserts products.</summary>
    public abstract class ProvisionService
    {
        public abstract ProvisionForVoids GetProvisions(bool selectSingle = false);
    
        public abstract string InsertProvisionProduct(ProvisionForVoids provisionForVoids, ProvisionProducts provisionProducts);
    }
}
