// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.UIElement, a base of the views.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : Visual
    {
        // the handlers of the input events the views listen to are kept (no input comes here)
        public event KeyEventHandler PreviewKeyDown;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        public bool Focus() => true;
    }
}
