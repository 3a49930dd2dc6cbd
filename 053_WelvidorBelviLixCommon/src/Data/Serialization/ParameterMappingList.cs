using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// The mappings of a parameter map.
  /// </summary>
  public class ParameterMappingList : List<ParameterMapping>
  {
    /// <summary>
    /// The mappings of one category, in file order.
    /// </summary>
    public List<ParameterMapping> FindMappings(int category)
    {
      return this.Where(m => m.Category == category).ToList();
    }
  }
}
