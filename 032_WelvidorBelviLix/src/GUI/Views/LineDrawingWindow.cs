using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The dialog of the line drawing commands, in which a line family type is chosen; its content comes
	/// from the line drawing view model it is shown with.
	/// </summary>
	public class LineDrawingWindow : Window
	{
		public LineDrawingWindow()
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
		}
	}
}
