// BelviLix element and calculation layer (Welvidor.BelviLix): the parameters of a category fetched once, as the parameter mapper reads them.
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterDataProvider : IProjectParameterProvider<Parameter>
    {
        private readonly Dictionary<BuiltInCategory, List<Parameter>> m_fetched = new Dictionary<BuiltInCategory, List<Parameter>>();

        /// <summary>Reads the category's parameters now; the mapper then gets these.</summary>
        public void fetchParameters(BuiltInCategory category) => m_fetched[category] = ParametersByCategory(category);

        IList IProjectParameterProvider<Parameter>.ParametersByCategory(BuiltInCategory category)
            => m_fetched.TryGetValue(category, out var parameters) ? parameters : ParametersByCategory(category);
    }
}
