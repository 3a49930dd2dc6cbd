// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkPropertyMetadata, a property's default and layout flags (nothing is laid out).
namespace System.Windows
{
    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags) : base(defaultValue)
        {
            Options = flags;
        }

        public FrameworkPropertyMetadataOptions Options { get; }
    }
}
