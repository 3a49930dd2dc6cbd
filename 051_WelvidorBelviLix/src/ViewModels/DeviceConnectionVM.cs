using Welvidor.BelviLix.Features.Common.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View model of the device connection window: the standard connection's angles, junction and
	/// preview over a device's connection data.
	/// </summary>
	public class DeviceConnectionVM : StandardConnectionVM
	{
		public DeviceConnectionVM(DeviceConnectionModelData data) : base(data)
		{
		}
	}
}
