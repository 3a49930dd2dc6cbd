using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The one view model of the IFC type tool: the IFC types set on the project's products. A run of the command ends it with finish, so that nothing of it
	/// carries over into the next run.
	/// </summary>
	public class CRevSetIfcTypeManageVM : WindowVM
	{
		private static CRevSetIfcTypeManageVM sm_instance;

		public static CRevSetIfcTypeManageVM instance => sm_instance ?? (sm_instance = new CRevSetIfcTypeManageVM());

		public void finish()
		{
			sm_instance = null;
		}
	}
}
