// BelviLix element and calculation layer (Welvidor.BelviLix): the parameter configurations of the project, found by id.
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterConfigs : List<CRevParameterConfig>
    {
        /// <summary>The configuration with the id; null when there is none.</summary>
        public CRevParameterConfig configById(string id) => this.FirstOrDefault(c => c.id == id);
    }
}
