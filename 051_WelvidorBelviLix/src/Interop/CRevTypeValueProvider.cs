// BelviLix element and calculation layer (Welvidor.BelviLix): a value each product type carries (read once per type until reset), and the value a node of the product tree shows: its types' value when they all share it.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract class CRevTypeValueProvider
    {
        private readonly Dictionary<long, string> m_values = new Dictionary<long, string>();

        public void reset() => m_values.Clear();

        /// <summary>The type's value; empty when it has none.</summary>
        public string value(ElementType type)
        {
            if (!m_values.TryGetValue(type.Id.Value, out var value)) m_values[type.Id.Value] = value = read(type) ?? "";
            return value;
        }

        /// <summary>The value the product types under the node share; empty when they differ or there are none.</summary>
        public string value(CRevProjectItem node)
        {
            var values = types(node).Select(value).Distinct().ToList();
            return values.Count == 1 ? values[0] : "";
        }

        protected abstract string read(ElementType type);

        private static IEnumerable<ElementType> types(CRevProjectItem node)
            => node is CRevProjectProductItem product && product.type != null ? new[] { product.type } : node.children.SelectMany(types);
    }
}
