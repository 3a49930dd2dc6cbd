using JaldeMex.EAP.Adapter;
using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Adapter.UserInterfaceAdapter;

namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// The storage adapter and its user-interface adapter for the configured adapter type (none for NOADAPTER).
    /// </summary>
    public class AdapterManager
    {
        public AdapterManager(AdapterEnumeration adapterType)
        {
            if (adapterType != AdapterEnumeration.NOADAPTER)
            {
                StorageAdapter = StorageFactory.Instance.CreateStorageAdapter(adapterType);
                InterfaceAdapter = StorageFactory.Instance.CreateUserInterfaceAdapter(adapterType);
            }
        }

        public IStorageAdapter StorageAdapter { get; private set; }

        public IUserInterfaceAdapter InterfaceAdapter { get; private set; }
    }
}
