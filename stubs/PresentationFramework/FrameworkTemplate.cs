// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkTemplate, a template's visual tree.
namespace System.Windows
{
    public class FrameworkTemplate
    {
        public FrameworkElementFactory VisualTree { get; set; }
    }
}
