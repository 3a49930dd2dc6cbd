// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Application, for LoadComponent, which a
// XAML view's InitializeComponent calls. There is no reader of compiled markup here: the markup is not read, and
// its named elements (the view's fields that the markup fills) are made as empty controls, the root as the view
// itself, so that the view's code runs. No one clicks: the markup's event handlers are not hooked.
// Current.Windows lists the windows shown and not yet closed, as in WPF.
using System.Reflection;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; } = new Application();

        public WindowCollection Windows { get; } = new WindowCollection();

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!typeof(FrameworkElement).IsAssignableFrom(field.FieldType) || field.GetValue(component) != null)
                    continue;
                if (field.FieldType.IsInstanceOfType(component))
                    field.SetValue(component, component);
                else if (!field.FieldType.IsAbstract && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }
    }
}
