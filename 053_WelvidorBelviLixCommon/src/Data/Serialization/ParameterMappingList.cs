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

    /// <summary>
    /// The mappings joined by source, target and options, each with the categories it holds for.
    /// </summary>
    public List<ParameterMappingGroup> FetchMappingGroups()
    {
      return this.GroupBy(m => new { m.SourceDef, m.TargetDef, m.SumGroupValue, m.CopyGroupValue })
        .Select(g => new ParameterMappingGroup
        {
          SourceSet = g.Key.SourceDef,
          TargetSet = g.Key.TargetDef,
          SumGroupValue = g.Key.SumGroupValue,
          CopyGroupValue = g.Key.CopyGroupValue,
          Categories = g.Select(m => m.Category).ToList(),
        }).ToList();
    }
  }
}
