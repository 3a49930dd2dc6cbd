// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ComboBox, a drop-down choice.
namespace System.Windows.Controls
{
    public class ComboBox : Primitives.Selector
    {
    }
}
