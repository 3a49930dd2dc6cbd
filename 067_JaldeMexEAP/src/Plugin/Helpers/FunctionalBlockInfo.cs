using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Helpers
{
    /// <summary>
    /// One row of a load-list template: the values in the order the parser hands them (columns 0-2, the
    /// distribution name, columns 3-5, the block's name, columns 6-23).
    /// </summary>
    public class FunctionalBlockInfo
    {
        public FunctionalBlockInfo(params object[] values)
        {
            Values = new List<object>(values);
        }

        public List<object> Values { get; private set; }
    }
}
