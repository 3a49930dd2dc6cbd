// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.Cursor, the pointer shape a window shows (only named here).
namespace System.Windows.Input
{
    public sealed class Cursor
    {
        internal Cursor(string name) { Name = name; }

        internal string Name { get; }

        public override string ToString() => Name;
    }
}
