// BelviLix element and calculation layer (Welvidor.BelviLix): named property values; names are matched without regard to case.
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevPropertyContainer
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void setPropertyValue(string name, object value) => m_values[name] = value;

        /// <summary>The value of the property; null when there is none.</summary>
        public object propertyValue(string name) => name != null && m_values.TryGetValue(name, out var value) ? value : null;
    }
}
