// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Button, a view's part.
namespace System.Windows.Controls
{
    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
    }
}
