/*
 * Extends a selection with the model elements linked from selected generic annotations. It returns
 * the selected elements first. After them come the elements whose unique id is stored in an
 * annotation's "MC_Model_circuit_link" parameter, each resolved in that annotation's document.
 * Duplicates are not removed, so an element that is both selected and linked appears twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;


namespace Welvidor.BelviLix.Common.Element.Providers
{
    public class SwbSchematicCircuitSelectionProvider : IElementProvider
    {
        SelectionProvider subprov;

        public SwbSchematicCircuitSelectionProvider(SelectionProvider sub)
        {
            if (sub == null)
            {
                throw new System.ArgumentNullException("sub");
            }
            subprov = sub;
        }

        public IEnumerable<Autodesk.Revit.DB.Element> Elements
        {
            get
            {
                // The selection is copied into a list because it is enumerated twice, once by
                // Concat and once by CircuitElements, and this avoids querying the sub-provider
                // again.
                List<Autodesk.Revit.DB.Element> seelems = new( (subprov?.Elements) ?? new Autodesk.Revit.DB.Element[] { });
                return seelems.Concat(CircuitElements(seelems));
            }
        }
        protected IEnumerable<Autodesk.Revit.DB.Element> CircuitElements(IEnumerable<Autodesk.Revit.DB.Element> elements)
        {
            IEnumerable<Autodesk.Revit.DB.Element> cirelements = elements.Where(e => e.CategoryOf64() == (Int64)BuiltInCategory.OST_GenericAnnotation)
                                 .Select(e =>
                                 {
                                     string uniqueId = null;
                                     // A missing parameter, an empty id or an id that no longer
                                     // resolves gives null, and the following Where drops it.
                                     return CElementParameters.tryGetValue(e, "MC_Model_circuit_link", ref uniqueId) && !string.IsNullOrEmpty(uniqueId) ? e.Document.GetElement(uniqueId) : null;
                                 })
                                 .Where(e => e != null);
            return cirelements;
        }
    }
}
