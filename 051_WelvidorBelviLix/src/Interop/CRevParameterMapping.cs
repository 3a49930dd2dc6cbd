// BelviLix element and calculation layer (Welvidor.BelviLix): the mapping of the add-in's values onto project parameters.
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterMapping
    {
        public List<CRevParameterMappingItem> items { get; } = new List<CRevParameterMappingItem>();

        /// <summary>The mapping of the value; null when it is not mapped.</summary>
        public CRevParameterMappingItem itemById(ParameterMappings id) => items.FirstOrDefault(i => i.id == id);
    }
}
