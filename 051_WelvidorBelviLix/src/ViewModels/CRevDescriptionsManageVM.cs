using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The one view model of the description manager: the descriptions of the project's products, edited in the description tool. A run of the command ends it with finish, so that nothing of it
	/// carries over into the next run.
	/// </summary>
	public class CRevDescriptionsManageVM : WindowVM
	{
		private static CRevDescriptionsManageVM sm_instance;

		public static CRevDescriptionsManageVM instance => sm_instance ?? (sm_instance = new CRevDescriptionsManageVM());

		public void finish()
		{
			sm_instance = null;
		}
	}
}
