using System;
using System.Windows;
using System.Windows.Interop;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The small modeless tool bar window the drawing and connection tools show over the active view;
	/// its content comes from the tool bar view model it is shown with.
	/// </summary>
	public class ToolWindow : Window
	{
		public ToolWindow()
		{
			WindowStyle = WindowStyle.ToolWindow;
			SizeToContent = SizeToContent.WidthAndHeight;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			WindowStartupLocation = WindowStartupLocation.Manual;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
		}

		/// <summary>The tool bar is owned by the host's main window.</summary>
		public ToolWindow(IntPtr owner) : this()
		{
			new WindowInteropHelper(this).Owner = owner;
		}
	}
}
