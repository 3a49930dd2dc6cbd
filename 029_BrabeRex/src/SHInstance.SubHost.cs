using System.Collections.Generic;
using System.Linq;

namespace BrabeRex
{
    public partial class SHInstance
    {
        /// <summary>The ids of the supports this sub-support hangs on (its assembling relationships); empty when it hangs on none.</summary>
        public HashSet<string> GetSubSHHostSHID()
        {
            return new HashSet<string>(m_instance.Relationships.OfType<AssemblingSHRelationship>().SelectMany(r => r.ParentIds));
        }
    }
}
