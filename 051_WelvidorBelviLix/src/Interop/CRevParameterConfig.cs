// BelviLix element and calculation layer (Welvidor.BelviLix): a parameter merge configuration: the target parameter, the
// elements it is written to and the pieces whose values are joined into it.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterConfig
    {
        public string name { get; set; } = string.Empty;

        /// <summary>The identifier of the (text) parameter written.</summary>
        public string targetId { get; set; } = string.Empty;

        public List<CRevParameterConfigTarget> targets { get; set; } = new List<CRevParameterConfigTarget>();

        public List<CRevParameterConfigItem> items { get; set; } = new List<CRevParameterConfigItem>();
    }
}
