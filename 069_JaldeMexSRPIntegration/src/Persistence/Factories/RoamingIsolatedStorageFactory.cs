using JaldeMex.SRP.Integration.Persistence.Contracts;

namespace JaldeMex.SRP.Integration.Persistence.Factories
{
	/// <summary>
	/// Class responsibilities:
	///   Concrete class to provide an instance of RoamingIsolatedStoragePersistentStore
	/// </summary>
	public class RoamingIsolatedStorageFactory : IPersistenceStoreFactory
	{
		/// <summary>
		/// Each call opens a new roaming store instance.
		/// </summary>
		public IPersistenceStore Create()
		{
			return new RoamingIsolatedStoragePersistentStore();
		}
	}
}
