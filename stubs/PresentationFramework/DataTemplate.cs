// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.DataTemplate, the type the modal windows' content selector gives.
namespace System.Windows
{
    public class DataTemplate
    {
    }
}
