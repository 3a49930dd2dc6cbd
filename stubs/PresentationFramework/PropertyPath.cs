// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.PropertyPath, the path of a binding's source property.
namespace System.Windows
{
    public sealed class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters) { Path = path; }

        public string Path { get; set; }
    }
}
