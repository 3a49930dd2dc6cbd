// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Button, a view's part; the dialog's
// default button (IsDefault) is the one Enter presses.
namespace System.Windows.Controls
{
    public class Button : Primitives.ButtonBase
    {
        public bool IsDefault { get; set; }

        public bool IsCancel { get; set; }

        internal void Press() => OnClick();
    }
}
