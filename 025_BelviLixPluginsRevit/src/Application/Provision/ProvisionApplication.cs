using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Application.Provision
{
    /// <summary>Provision-for-void application: reads the selected provisions and inserts a fire seal product on them.</summary>
    public abstract class ProvisionApplication : BasePluginApplication
    {
        protected ProvisionApplication(string pluginName) : base(pluginName)
        {
        }
    
        public ProvisionService ProvisionService { get; set; }
    
        public virtual void CommandInsert(bool selectSingle = false)
        {
            var provisions = ProvisionService.GetProvisions(selectSingle);
            if (provisions == null || provisions.Count == 0)
                return;
            var products = SelectProducts(provisions);
            if (products == null || products.Count == 0)
                return;
            ProvisionService.InsertProvisionProduct(provisions, products);
        }
    
        /// <summary>The fire seal products chosen for the provisions; the product browser that offers them is not in this library.</summary>
        protected virtual ProvisionProducts SelectProducts(ProvisionForVoids provisions) => null;
    }
}
