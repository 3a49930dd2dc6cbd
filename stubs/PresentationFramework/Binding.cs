// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.Binding, a property bound to a path of the data context.
namespace System.Windows.Data
{
    public class Binding : BindingBase
    {
        public Binding() { }

        public Binding(string path) { Path = new PropertyPath(path); }

        public PropertyPath Path { get; set; }

        public BindingMode Mode { get; set; }
    }
}
