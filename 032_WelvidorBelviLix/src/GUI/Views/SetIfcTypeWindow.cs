using System.Windows;

namespace Welvidor.BelviLix.GUI.Views
{
	/// <summary>
	/// The dialog of the IFC type tool, in which the IFC types of the project's products are set; its content comes from the view model it is shown with.
	/// </summary>
	public class SetIfcTypeWindow : Window
	{
		public SetIfcTypeWindow()
		{
			SizeToContent = SizeToContent.WidthAndHeight;
			SetBinding(ContentProperty, new System.Windows.Data.Binding());
		}
	}
}
