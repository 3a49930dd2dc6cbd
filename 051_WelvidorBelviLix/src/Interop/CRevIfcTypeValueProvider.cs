// BelviLix element and calculation layer (Welvidor.BelviLix): the IFC export types of the product types (their IfcExportType), for the IFC type tool.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevIfcTypeValueProvider : CRevTypeValueProvider
    {
        public const string IfcExportTypeParameter = "IfcExportType";

        public static CRevIfcTypeValueProvider instance { get; } = new CRevIfcTypeValueProvider();

        /// <summary>The IFC types the document's types already use, for the tool to offer.</summary>
        public SortedSet<string> usedTypes { get; } = new SortedSet<string>();

        /// <summary>Reads the IFC types the document's types use.</summary>
        public void init(Document document)
        {
            usedTypes.Clear();
            foreach (ElementType type in new FilteredElementCollector(document).WhereElementIsElementType())
            {
                var value = this.value(type);
                if (value.Length > 0) usedTypes.Add(value);
            }
        }

        protected override string read(ElementType type) => type.LookupParameter(IfcExportTypeParameter)?.AsString();
    }
}
