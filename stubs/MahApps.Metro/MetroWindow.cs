// Stand-in for MahApps.Metro (not served): the styled window, here a plain WPF window.
using System.Windows;

namespace MahApps.Metro.Controls
{
	public class MetroWindow : Window
	{
	}
}
