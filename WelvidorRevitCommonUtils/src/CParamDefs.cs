using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A set of shared parameter definitions.
    /// </summary>
    public class CParamDefs
    {
        private readonly List<CSharedParamDef> definitions;

        public CParamDefs(IEnumerable<CSharedParamDef> definitions)
        {
            this.definitions = definitions?.ToList() ?? new List<CSharedParamDef>();
        }

        /// <summary>
        /// The definition with the GUID, or null.
        /// </summary>
        public CSharedParamDef definition(Guid guid)
        {
            return definitions.FirstOrDefault(d => d.guid == guid);
        }
    }
}
