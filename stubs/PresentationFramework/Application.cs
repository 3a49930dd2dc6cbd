// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Application. The plug-ins run inside a host
// program whose application object is stood for by Current: it lists the windows made and not yet closed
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
        private const int MaxConnectionId = 500;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            if (!(component is System.Windows.Markup.IComponentConnector connector)) return;
            var parts = new Collections.Generic.Queue<Reflection.FieldInfo>(Linq.Enumerable.Where(
                component.GetType().GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.DeclaredOnly),
                f => f.IsAssembly && typeof(DependencyObject).IsAssignableFrom(f.FieldType) && f.GetValue(component) == null));
            // the markup numbers its connections from 1; past the last one Connect does nothing
            for (int id = 1; parts.Count > 0 && id <= MaxConnectionId; id++)
            {
                try { connector.Connect(id, component); }
                catch (InvalidCastException)
                {
                    // a named part takes the next field; an unnamed element with handlers of its own is left out
                    try { connector.Connect(id, Activator.CreateInstance(parts.Peek().FieldType)); parts.Dequeue(); }
                    catch (InvalidCastException) { }
                }
                // a part the view itself took (its named root) is reached: it is made no other way
                parts = new Collections.Generic.Queue<Reflection.FieldInfo>(Linq.Enumerable.Where(parts, f => f.GetValue(component) == null));
            }
            // named parts that no connection reached are made empty, as the markup would make them
            foreach (var part in parts)
                if (!part.FieldType.IsAbstract && part.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    part.SetValue(component, Activator.CreateInstance(part.FieldType));
        }
    }
}
