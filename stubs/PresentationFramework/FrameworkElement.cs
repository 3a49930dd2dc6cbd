// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElement, a base of the views;
// its size and margin are only kept, nothing is laid out.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        /// <summary>Its handlers are kept; a data context set here raises nothing (nothing is drawn).</summary>
        public event DependencyPropertyChangedEventHandler DataContextChanged;
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public Thickness Margin { get; set; }
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
        public event SizeChangedEventHandler SizeChanged;
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        /// <summary>Raised when the element's window is shown.</summary>
        public event RoutedEventHandler Loaded;

        protected void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs { Source = this });

        /// <summary>Keeps the binding; nothing on screen changes the bound property, so no value is carried back.</summary>
        public Data.BindingExpressionBase SetBinding(DependencyProperty dp, Data.BindingBase binding) => new Data.BindingExpressionBase(this, dp, binding);
        public System.Windows.Input.Cursor Cursor { get; set; }
        public object Tag { get; set; }
    }
}
