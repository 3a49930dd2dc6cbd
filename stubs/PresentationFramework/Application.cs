// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Application. The plug-ins run inside a host
// program whose application object is stood for by Current: it lists the windows shown and not yet closed
// (Current.Windows, as in WPF) and raises no Exit.
namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; } = new Application();

        public WindowCollection Windows { get; } = new WindowCollection();

        public event ExitEventHandler Exit { add { } remove { } }

        /// <summary>
        /// Builds a view's named parts as its markup's connector takes them: the view itself for the
        /// hook-ups on its root, then a new element of each named field's type, in the markup's order.
        /// Their markup attributes are not read (nothing is drawn).
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            if (!(component is System.Windows.Markup.IComponentConnector connector)) return;
            var parts = new Collections.Generic.Queue<Reflection.FieldInfo>(Linq.Enumerable.Where(
                component.GetType().GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.DeclaredOnly),
                f => f.IsAssembly && typeof(DependencyObject).IsAssignableFrom(f.FieldType) && f.GetValue(component) == null));
            for (int id = 1; parts.Count > 0; id++)
            {
                try { connector.Connect(id, component); }
                catch (InvalidCastException) { connector.Connect(id, Activator.CreateInstance(parts.Dequeue().FieldType)); }
            }
        }
    }
}
