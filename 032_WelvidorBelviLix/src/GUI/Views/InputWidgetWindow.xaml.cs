using System.Windows;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Small popup with one number field, shown by CRevInputWidget near a screen position.
    /// </summary>
    public partial class InputWidgetWindow : WindowBase
    {
        /// <param name="showTitleBar">False shows the popup without a frame.</param>
        public InputWidgetWindow(bool showTitleBar)
        {
            InitializeComponent();
            if (!showTitleBar)
                WindowStyle = WindowStyle.None;
            Loaded += (s, e) => { ValueTextBox.Focus(); ValueTextBox.SelectAll(); };
        }
    }
}
