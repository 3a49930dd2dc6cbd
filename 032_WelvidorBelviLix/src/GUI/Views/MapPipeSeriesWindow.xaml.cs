/*
 * Code-behind for a window derived from CRevFilterableWindow; the constructor only loads its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// MapPipeSeriesWindow.xaml
    /// </summary>
    public partial class MapPipeSeriesWindow : CRevFilterableWindow
    {
        public MapPipeSeriesWindow() : base()
        {
            InitializeComponent();
        }
    }
}
