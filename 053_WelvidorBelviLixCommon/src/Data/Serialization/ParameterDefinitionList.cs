using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// The parameter definitions of a parameter map.
  /// </summary>
  public class ParameterDefinitionList : List<ParameterDefinition>
  {
    /// <summary>
    /// The definition with the id; an empty definition when there is none.
    /// </summary>
    public ParameterDefinition DefinitionById(int id)
    {
      return Find(d => d.Id == id) ?? new ParameterDefinition { Id = id };
    }
  }
}
