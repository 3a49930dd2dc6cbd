using System;
using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The modeless window of the standard connection tool, in which the connection's angles and junction are chosen. OK and closing call back the command through OkAction and
	/// CancelAction.
	/// </summary>
	public class StandardConnectionWindow : Window
	{
		public StandardConnectionWindow()
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
			Closed += (s, e) => CancelAction?.Invoke();
		}

		public Action OkAction { get; set; }

		public Action CancelAction { get; set; }
	}
}
