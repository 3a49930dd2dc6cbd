/*
 * Collects parameter name/value pairs for one Revit element, each tagged with its parameter group
 * and component type. Callers can merge collections for the same element and read back the pairs
 * of one group and type as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
  public class EcodialResultParameters
  {
    public EcodialResultParameters(ElementId elemId)
    {
      ElemId     = elemId;
      Parameters = new List<Tuple<EcodialParameterGroupId, ComponentTypeId, string, string>>();
    }

    public ElementId ElemId { get; set; }
    public List<Tuple<EcodialParameterGroupId, ComponentTypeId, string, string>> Parameters { get; set; }

    public void Add(EcodialParameterGroupId groupId, ComponentTypeId componentType, string name, string value)
    {
      Parameters.Add(Tuple.Create(groupId, componentType, name, value));
    }

    public void Add(EcodialResultParameters parameters)
    {
      // Merging is allowed only for the same element, and a mismatch throws rather than mixing
      // parameters.
      if (ElemId != parameters.ElemId)
      {
        throw new InvalidOperationException("Invalid elem id");
      }

      Parameters.AddRange(parameters.Parameters);
    }

    /// <summary>
    /// Filters on both group and type. Repeated names within that filter make ToDictionary throw.
    /// </summary>
    public Dictionary<string, string> ParametersOfComponent(EcodialParameterGroupId groupId, ComponentTypeId componentType)
    {
      return Parameters
        .Where(x => (x.Item1 == groupId) && (x.Item2 == componentType))
        .ToDictionary(y => y.Item3, y => y.Item4);
    }
  }
}
