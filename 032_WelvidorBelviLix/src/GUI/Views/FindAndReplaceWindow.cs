using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The dialog of the find and replace tool, in which project families are found and replaced by others; its content comes from the view model it is shown with.
	/// </summary>
	public class FindAndReplaceWindow : Window
	{
		public FindAndReplaceWindow()
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
		}
	}
}
