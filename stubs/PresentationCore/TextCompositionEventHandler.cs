// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.TextCompositionEventHandler, the text
// input handler a text box helper keeps.
namespace System.Windows.Input
{
    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);
}
