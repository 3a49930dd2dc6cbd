/*
 * Code-behind for the cable tray filling window, whose constructor only loads its XAML-defined
 * content.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
	public partial class CableTrayFillingWindow
	{
		public CableTrayFillingWindow()
		{
			InitializeComponent();
		}

	}
}
