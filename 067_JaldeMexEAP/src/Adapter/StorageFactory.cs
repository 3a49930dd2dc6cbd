using JaldeMex.EAP.Adapter.StorageAdapter;
using JaldeMex.EAP.Adapter.UserInterfaceAdapter;

using JaldeMex.EAP.Common;

using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.StorageAdapter;
using JaldeMex.EAP.Plugin.UserInterfaceAdapter;

namespace JaldeMex.EAP.Adapter
{
    /// <summary>
    ///  Factory class which crates the different adapters
    /// </summary>
    public class StorageFactory
    {
        /// <summary>
        ///  Singleton instance variable
        /// </summary>
        public static StorageFactory Instance
        {
            // Every call returns the one shared instance held by ThreadSafeSingleton, so callers
            // never construct the factory themselves.
            get
            {
                return ThreadSafeSingleton<StorageFactory>.Instance;
            }
        }

        /// <summary>
        /// Default constructor is hidden from the outer world
        /// </summary>
        private StorageFactory() { }

        #region Methods

        /// <summary>
        /// Creates an instance of the storage adapter from the adapter type.
        /// </summary>
        /// <param name="adapterType">
        /// Adapter type for which the plug in object is to be created
        /// </param>
        /// <returns>
        /// Returns an instance of the IStroageAdaptor
        /// </returns>
        public IStorageAdapter CreateStorageAdapter(AdapterEnumeration adapterType)
        {
            // Only Local and PLM are handled; a new enumeration member must get its own branch
            // here, or it falls through to the exception.
            if (adapterType == AdapterEnumeration.Local)
                return new LocalStorageAdapter();
            else if (adapterType == AdapterEnumeration.PLM)
                return new PLMStorageAdapter();

            else
            {
                // The unsupported adapter type is formatted into the resource message so the error
                // names the value that was rejected.
                string strMessage = string.Format(CompositeApplicationResource.resFileIsNotSupported, adapterType);
                throw new GenericException(strMessage);
            }
        }

        /// <summary>
        /// Creates an instance of the UserInterface adapter from the adapter type.
        /// </summary>
        /// <param name="adapterType">
        /// Adapter type for which the plug in object is to be created
        /// </param>
        /// <returns>
        /// Returns an instance of the IUserInterfaceAdaptor
        /// </returns>
        public IUserInterfaceAdapter CreateUserInterfaceAdapter(AdapterEnumeration adapterType)
        {
            // Mirrors CreateStorageAdapter so the storage and user-interface adapters for one
            // adapter type always come from the same Local or PLM family.
            if (adapterType == AdapterEnumeration.Local)
                return new LocalUserInterfaceAdapter();
            else if (adapterType == AdapterEnumeration.PLM)
                return new PLMUserInterfaceAdapter();
            else
            {
                // Any type other than Local or PLM throws rather than returning null, so callers
                // need not null-check the result.
                string strMessage = string.Format(CompositeApplicationResource.resFileIsNotSupported, adapterType);
                throw new GenericException(strMessage);
            }
        }

        #endregion
    }
}
