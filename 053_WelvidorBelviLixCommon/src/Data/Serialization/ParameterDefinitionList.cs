using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI.Parameter;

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

    /// <summary>
    /// The definition of the domain that holds the parameter; when there is none, an empty one
    /// with a new id, added to the list if create is set.
    /// </summary>
    public ParameterDefinition DefinitionForParameter(ParameterDomain domain, IParameterIdentifier parameter, bool create)
    {
      var found = Find(d => d.Domain == domain && d.ContainsParameter(parameter));
      if (found != null)
      {
        return found;
      }

      var definition = new ParameterDefinition { Id = Count == 0 ? 1 : this.Max(d => d.Id) + 1, Domain = domain };
      if (create)
      {
        Add(definition);
      }
      return definition;
    }
  }
}
