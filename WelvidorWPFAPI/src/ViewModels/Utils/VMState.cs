using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welvidor.WPFAPI.Utils.Interfaces;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    /// <summary>
    /// The stored values of a view model's [RestorableProperty] properties: a value for each plain
    /// property, a dictionary of values for each nested view model.
    /// </summary>
    public class VMState
    {
        /// <summary>The values last read from a view model or a configuration.</summary>
        public Dictionary<string, object> Values { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// Sets the view model's restorable properties from the stored values; values that don't
        /// convert are left as they were.
        /// </summary>
        public void InitFromConfig(VMBase vm, IRestorableValueBuilder builder, Dictionary<string, object> items)
        {
            Values = items ?? new Dictionary<string, object>();
            Apply(vm, builder, Values);
        }

        /// <summary>
        /// Reads the view model's restorable properties into stored values.
        /// </summary>
        public Dictionary<string, object> ValuesForConfig(VMBase vm, IRestorableValueBuilder builder)
        {
            Values = Read(vm, builder);
            return Values;
        }

        private static IEnumerable<(PropertyInfo, RestorablePropertyAttribute)> Restorable(object vm)
        {
            return vm.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => (p, p.GetCustomAttribute<RestorablePropertyAttribute>(true)))
                .Where(t => t.Item2 != null);
        }

        private static Dictionary<string, object> Read(object vm, IRestorableValueBuilder builder)
        {
            var values = new Dictionary<string, object>();
            if (vm == null)
                return values;

            foreach (var (property, attribute) in Restorable(vm))
            {
                var value = property.GetValue(vm);
                values[property.Name] = attribute.IsNested ? Read(value, builder) : builder.ToStored(value, property.PropertyType);
            }
            return values;
        }

        private static void Apply(object vm, IRestorableValueBuilder builder, Dictionary<string, object> values)
        {
            if (vm == null || values == null)
                return;

            foreach (var (property, attribute) in Restorable(vm))
            {
                if (!values.TryGetValue(property.Name, out var stored))
                    continue;

                if (attribute.IsNested)
                {
                    Apply(property.GetValue(vm), builder, stored as Dictionary<string, object>);
                }
                else if (property.CanWrite)
                {
                    try
                    {
                        property.SetValue(vm, builder.FromStored(stored, property.PropertyType));
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
    }
}
