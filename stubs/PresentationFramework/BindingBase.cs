// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.BindingBase, the base of the bindings.
namespace System.Windows.Data
{
    public abstract class BindingBase
    {
    }
}
