// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.BindingExpressionBase, a binding set on an element's property.
namespace System.Windows.Data
{
    public class BindingExpressionBase
    {
        internal BindingExpressionBase(DependencyObject target, DependencyProperty property, BindingBase binding)
        {
            Target = target;
            TargetProperty = property;
            ParentBindingBase = binding;
        }

        public DependencyObject Target { get; }

        public DependencyProperty TargetProperty { get; }

        public BindingBase ParentBindingBase { get; }
    }
}
