// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.Cursors, the system pointer shapes the views set.
namespace System.Windows.Input
{
    public static class Cursors
    {
        public static Cursor Arrow { get; } = new Cursor("Arrow");
        public static Cursor Wait { get; } = new Cursor("Wait");
    }
}
