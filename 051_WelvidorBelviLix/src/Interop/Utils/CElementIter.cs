// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>Finds a document's elements by class.</summary>
    public static class CElementIter
    {
        /// <summary>The document's elements of the class, instances and types alike.</summary>
        public static IList<Element> findElements(Document document, Type type)
        {
            return new FilteredElementCollector(document).OfClass(type).ToElements();
        }
    }
}
