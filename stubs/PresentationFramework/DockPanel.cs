// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.DockPanel, a window's layout; it keeps
// each child's side (nothing is laid out).
using System.Runtime.CompilerServices;

namespace System.Windows.Controls
{
    public class DockPanel : Panel
    {
        private static readonly ConditionalWeakTable<UIElement, object> docks = new ConditionalWeakTable<UIElement, object>();

        public static void SetDock(UIElement element, Dock dock)
        {
            docks.Remove(element);
            docks.Add(element, dock);
        }

        public static Dock GetDock(UIElement element) => docks.TryGetValue(element, out object dock) ? (Dock)dock : Dock.Left;
    }
}
