namespace JaldeMex.SRP.Integration.Persistence
{
	using System.IO.IsolatedStorage;
	using JaldeMex.SRP.Integration.Persistence.Contracts;

	/// <summary>
	/// Class responsibilities:
	///   Implements isolated storage that will be bound to a user's roaming profile.
	/// </summary>
	internal class RoamingIsolatedStoragePersistentStore : IsolatedStoragePersistentStore
	{
		public RoamingIsolatedStoragePersistentStore()
		{
			try
			{
				// Adding Roaming makes the store follow the user's roaming profile across
				// machines.
				this.isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
			}
			catch (IsolatedStorageException isex)
			{
				// Same wrapping as the non-roaming store: resource message, original inner
				// exception.
				throw new IsolatedStorageException(AppResources.Ex_Msg_Storage, isex.InnerException);
			}
		}
	}
}
