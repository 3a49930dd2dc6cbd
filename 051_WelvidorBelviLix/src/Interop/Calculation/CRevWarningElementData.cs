// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): an element with the warnings and errors a calculation found for it.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningElementData
    {
        public CRevWarningElementData(Element element)
        {
            this.element = element;
        }

        public Element element { get; }

        public long elementId => element.Id.Value;

        /// <summary>
        /// These names are read from the element on every access and fall back to an empty string;
        /// a family name exists only for family instances.
        /// </summary>
        public string familyName => (element as FamilyInstance)?.Symbol?.FamilyName ?? string.Empty;

        public string typeName => element.Document?.GetElement(element.GetTypeId())?.Name ?? string.Empty;

        /// <summary>
        /// The level comes from LevelId first; when that gives no element, it comes from an MEP
        /// curve's reference level.
        /// </summary>
        public string elemLevelName => element.Document?.GetElement(element.LevelId)?.Name ?? (element as MEPCurve)?.ReferenceLevel?.Name ?? string.Empty;

        /// <summary>
        /// The names of the systems of the end connectors, without duplicates; a new list is built
        /// on every read.
        /// </summary>
        public List<string> systemTypeNames => new CRevElement(element).endConnectors.Where(c => c.system != null).Select(c => c.system.name).Distinct().ToList();

        public List<CRevWarningItem> warningsAndErrors { get; } = new List<CRevWarningItem>();
    }
}
