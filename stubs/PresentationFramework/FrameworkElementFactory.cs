// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElementFactory, which names the
// element type a template makes; nothing is made here.
namespace System.Windows
{
    public class FrameworkElementFactory
    {
        public FrameworkElementFactory(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }

        /// <summary>The bindings of the elements made, by property; kept, as nothing is made.</summary>
        public Collections.Generic.Dictionary<DependencyProperty, Data.BindingBase> Bindings { get; } = new Collections.Generic.Dictionary<DependencyProperty, Data.BindingBase>();

        public void SetBinding(DependencyProperty dp, Data.BindingBase binding) => Bindings[dp] = binding;
    }
}
