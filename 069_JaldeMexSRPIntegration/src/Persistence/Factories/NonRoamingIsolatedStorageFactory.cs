using JaldeMex.SRP.Integration.Persistence.Contracts;

namespace JaldeMex.SRP.Integration.Persistence.Factories
{
	/// <summary>
	/// Class responsibilities:
	///   Concrete class to provide an instance of NonRoamingIsolatedStoragePersistentStore
	/// </summary>
	public class NonRoamingIsolatedStorageFactory : IPersistenceStoreFactory
	{
		/// <summary>
		/// Each call opens a new non-roaming store instance.
		/// </summary>
		public IPersistenceStore Create()
		{
			return new NonRoamingIsolatedStoragePersistentStore();
		}
	}
}
