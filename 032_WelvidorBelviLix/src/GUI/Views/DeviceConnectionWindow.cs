using System;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The modeless window of the device connection tool, in which the duct type, angles and junction of a device's connection are chosen. OK and closing call back the command through OkAction and
	/// CancelAction.
	/// </summary>
	public class DeviceConnectionWindow : Window
	{
		public DeviceConnectionWindow()
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
			Closed += (s, e) => CancelAction?.Invoke();
		}

		public Action OkAction { get; set; }

		public Action CancelAction { get; set; }
	}
}
