using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Helpers
{
    /// <summary>
    /// What a load-list template holds: the source's values by header, and the functional blocks by parent.
    /// </summary>
    public class CalculationRequest
    {
        public Dictionary<string, string> SourceDictionary { get; set; }

        public Dictionary<string, List<FunctionalBlockInfo>> FunctionalBlockDictionary { get; set; }
    }
}
