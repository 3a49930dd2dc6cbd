// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Element, the shared parameters a document
// binds to the element's category: an instance of a bound category has the parameter (empty until it is set).
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The element's parameter of a shared definition bound to its category in its document; null when none is.</summary>
        private Parameter BoundParameter(Guid guid) => BoundParameter(d => d.GUID == guid);

        /// <summary>The element's parameter of a bound shared definition of that name; null when none is.</summary>
        private Parameter BoundParameter(string name) => BoundParameter(d => d.Name == name);

        private Parameter BoundParameter(Func<ExternalDefinition, bool> match)
        {
            if (Document == null || category == null)
                return null;
            foreach (var bound in Document.ParameterBindings.map)
            {
                var definition = bound.Key as ExternalDefinition;
                var binding = bound.Value as InstanceBinding;
                if (definition == null || binding == null || !match(definition)
                    || !binding.Categories.Cast<Category>().Any(c => c != null && c.Id.Equals(category.Id)))
                    continue;
                var parameter = new Parameter(this, definition, StorageType.String, null) { GUID = definition.GUID };
                parameters.Add(parameter);
                return parameter;
            }
            return null;
        }
    }
}
