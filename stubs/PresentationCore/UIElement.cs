// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.UIElement, a base of the views.
// Nothing is drawn: an element is visible while its window shows it.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : Visual
    {
        private bool isVisible;

        public bool AllowDrop { get; set; }

        public bool IsVisible
        {
            get => isVisible;
            protected set
            {
                if (isVisible == value) return;
                isVisible = value;
                IsVisibleChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(null, !value, value));
            }
        }

        public event DependencyPropertyChangedEventHandler IsVisibleChanged;

        public bool Focus() => IsVisible;

        // the handlers of the input events the views listen to are kept (no input comes here)
        public event KeyEventHandler PreviewKeyDown;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event TextCompositionEventHandler PreviewTextInput;
        public event EventHandler LayoutUpdated;

    }
}
