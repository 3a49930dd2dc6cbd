using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Parameter
{
    /// <summary>
    /// Supplies the user parameters of one category: the shared ones, and all of them including
    /// project parameters (those with an empty GUID).
    /// </summary>
    public interface IUserParameterSource
    {
        BuiltInCategory CategoryForParameterSource { get; }
        List<UserParameterDefinition> ParameterDefinitionsShared { get; }
        List<UserParameterDefinition> ParameterDefinitionsAll { get; }
    }
}
