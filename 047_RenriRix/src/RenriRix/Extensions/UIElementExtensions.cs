/*
 * Registers an attached boolean IsMaximized, default false, that any UIElement can carry, with
 * extension methods to read and write it.
 */
using System.Windows;

namespace RenriRix.Extensions
{
	public static class UIElementExtensions
	{
		public static readonly DependencyProperty IsMaximizedProperty =
			DependencyProperty.RegisterAttached(
				"IsMaximized", typeof(bool), typeof(UIElementExtensions), new PropertyMetadata(false));

		public static void SetIsMaximized(this UIElement element, bool value)
		{
			element.SetValue(IsMaximizedProperty, value);
		}

		public static bool GetIsMaximized(this UIElement element)
		{
			return (bool)element.GetValue(IsMaximizedProperty);
		}
	}
}
