using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// The detail lines that draw an element's operation areas, kept as XML in the element's
    /// settings.
    /// </summary>
    [XmlRoot("OperationAreaSettings")]
    public class OperationAreaSettings : SerializeXmlBase
    {
        [XmlArray("OprTwoDItems"), XmlArrayItem("OprTwoDItem")]
        public List<OPRTwoDItem> OprTwoDItems { get; set; } = new List<OPRTwoDItem>();

        /// <summary>
        /// Deletes the lines that still exist from the document; with clear, the list is emptied
        /// too.
        /// </summary>
        public void RemoveFromDocument(Document document, bool clear)
        {
            List<ElementId> ids = (OprTwoDItems ?? new List<OPRTwoDItem>())
                .Select(item => document.GetElement(item.UId))
                .Where(elem => elem != null)
                .Select(elem => elem.Id)
                .ToList();
            if (ids.Count > 0)
                document.Delete(ids);
            if (clear)
                OprTwoDItems?.Clear();
        }
    }
}
