using System.IO.IsolatedStorage;
using JaldeMex.SRP.Integration.Persistence.Contracts;

namespace JaldeMex.SRP.Integration.Persistence
{
	/// <summary>
	/// Class responsibilities:
	///   Implements isolated storage that is not bound with a roaming profile.
	/// </summary>
	internal class NonRoamingIsolatedStoragePersistentStore : IsolatedStoragePersistentStore
	{
		public NonRoamingIsolatedStoragePersistentStore()
		{
			try
			{
				// User and assembly scope without Roaming keeps the data on this machine only.
				this.isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
			}
			catch (IsolatedStorageException isex)
			{
				// Replaces the message with the resource text but keeps only the inner exception
				// of the original.
				throw new IsolatedStorageException(AppResources.Ex_Msg_Storage, isex.InnerException);
			}
		}
	}
}
