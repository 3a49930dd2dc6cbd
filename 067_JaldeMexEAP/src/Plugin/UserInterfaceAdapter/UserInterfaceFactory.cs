using JaldeMex.EAP.Adapter;
using JaldeMex.EAP.Adapter.UserInterfaceAdapter;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.UserInterfaceAdapter
{
    /// <summary>
    /// This class provides a factory method to create the supported 
    /// user interface adapters.
    /// </summary>
    public class UserInterfaceFactory
    {
        /// <summary>
        /// To avoid default initialization.
        /// </summary>
        private UserInterfaceFactory()
        {
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static UserInterfaceFactory Instance
        {
            get
            {
                // All callers share one instance from ThreadSafeSingleton, which is why the
                // constructor is private.
                return ThreadSafeSingleton<UserInterfaceFactory>.Instance;
            }
        }

        /// <summary>
        /// It creates the Local or PLM UserInterface Adapter insatnce.
        /// </summary>
        /// <param name="adapterType">
        /// The type of the user-interface adapter to be created.
        /// </param>
        /// <exception cref="GenericException">
        /// If the specified adapter type is not supported a GenericException 
        /// exception will be thrown.
        /// </exception>
        /// <returns>A UserInterface Adapter instance.</returns>
        public IUserInterfaceAdapter CreateUserInterfaceAdapter(AdapterEnumeration adapterType)
        {
            // Only Local and ELM are mapped; ELM yields the PLM adapter that logs in to the online
            // repository.
            if (AdapterEnumeration.Local == adapterType)
            {
                return new LocalUserInterfaceAdapter();
            }
            else if (AdapterEnumeration.ELM == adapterType)
            {
                return new PLMUserInterfaceAdapter();
            }
            else
            {
                // Any other enumeration value is reported through the resource message formatted
                // with the value, then thrown as GenericException.
                string strGenericException = string.Format(CompositeApplicationResource.resFileIsNotSupported, adapterType);
                throw new GenericException(strGenericException);
            }
        }
    }
}
