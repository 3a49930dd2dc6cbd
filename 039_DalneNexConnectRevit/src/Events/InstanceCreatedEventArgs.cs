/*
 * Event data holding a document and the elements collected from it. Document can be replaced
 * later, but the CollectedElements list reference is fixed at construction.
 */
using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace DalneNex.Connect.Revit.Events
{
    public class InstanceCreatedEventArgs : EventArgs
    {
        public InstanceCreatedEventArgs(Document doc, List<Element> collectedElements)
        {
            Document = doc;
            CollectedElements = collectedElements;
        }

        public Document Document { get; set; }
        public List<Element> CollectedElements { get; }
    }
}
