// BelviLix element and calculation layer (Welvidor.BelviLix): the parameters of a set of elements, by identifier.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterDataProvider
    {
        private readonly List<Parameter> m_elementParameters = new List<Parameter>();

        /// <summary>Takes the parameters of the elements (their own ones, not their types').</summary>
        public void fetchAllParameters(IEnumerable<Element> elements)
        {
            m_elementParameters.Clear();
            foreach (Element element in elements)
                m_elementParameters.AddRange(element.GetOrderedParameters());
        }

        /// <summary>The fetched parameters of the identifier, one per element that has it.</summary>
        public List<Parameter> parametersById(string identifier) => m_elementParameters.Where(p => p.Identifier().IdentifierString == identifier).ToList();
    }
}
