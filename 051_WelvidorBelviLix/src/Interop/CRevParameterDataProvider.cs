// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The parameters that the elements of a document have, by category.
    /// </summary>
    public partial class CRevParameterDataProvider
    {
        private readonly Document document;

        public CRevParameterDataProvider(Document document)
        {
            this.document = document;
        }

        public CRevParameterDataProvider(CRevDocument document) : this(document?.document)
        {
        }

        /// <summary>
        /// The parameters of the category's elements, one of each identifier.
        /// </summary>
        public List<Parameter> ParametersByCategory(BuiltInCategory category)
        {
            var found = new Dictionary<string, Parameter>();
            foreach (Element elem in new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType())
            {
                foreach (Parameter parameter in elem.GetOrderedParameters())
                {
                    string id = parameter.Identifier().IdentifierString;
                    if (!found.ContainsKey(id))
                        found.Add(id, parameter);
                }
            }
            return found.Values.ToList();
        }

        /// <summary>
        /// The category's parameter with the identifier; null where its elements have none.
        /// </summary>
        public Parameter ParameterOfCategory(string identifier, BuiltInCategory category)
        {
            return ParametersByCategory(category).FirstOrDefault(p => p.Identifier().IdentifierString == identifier);
        }
    }
}
