using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// Mappings of one source to one target with the same options, and the categories they hold for.
  /// </summary>
  public class ParameterMappingGroup
  {
    public int SourceSet { get; set; }

    public int TargetSet { get; set; }

    public bool SumGroupValue { get; set; }

    public bool CopyGroupValue { get; set; }

    public List<long> Categories { get; set; }
  }
}
