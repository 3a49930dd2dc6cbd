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
    }
}
