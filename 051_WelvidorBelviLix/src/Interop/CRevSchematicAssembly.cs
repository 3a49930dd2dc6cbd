// BelviLix element and calculation layer (Welvidor.BelviLix): a schematic assembly: a primary symbol and the symbols and lines placed with it, kept as XML in the project.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The project's assemblies are kept in the project information's settings as
    /// &lt;Assemblies&gt;&lt;Assembly id group description&gt;&lt;Element .../&gt;...&lt;/Assembly&gt;&lt;/Assemblies&gt;.
    /// </summary>
    public class CRevSchematicAssembly
    {
        public const string AssembliesStorageName = "MC Schematic Assemblies";

        public int id { get; private set; }

        public int groupId { get; private set; }

        public string description { get; private set; }

        public CRevAssemblyElement primaryElement { get; private set; }

        /// <summary>The parts placed with the primary one.</summary>
        public List<CRevAssemblyElement> elements { get; private set; } = new List<CRevAssemblyElement>();

        /// <summary>The assembly XML of a primary element and its parts, placed relative to the origin.</summary>
        public static string toXml(Element primary, IEnumerable<Element> children, XYZ origin)
        {
            var xml = new XElement("Assembly", CRevAssemblyElement.fromElement(primary, origin)?.toXml(true),
                children.Select(c => CRevAssemblyElement.fromElement(c, origin)?.toXml(false)));
            return xml.ToString();
        }

        public static CRevSchematicAssembly fromXml(XElement xml)
        {
            var parts = xml.Elements("Element").ToList();
            var primary = parts.FirstOrDefault(p => (bool?)p.Attribute("primary") == true);
            return new CRevSchematicAssembly
            {
                id = (int?)xml.Attribute("id") ?? 0,
                groupId = (int?)xml.Attribute("group") ?? 0,
                description = (string)xml.Attribute("description") ?? string.Empty,
                primaryElement = primary == null ? null : CRevAssemblyElement.fromXml(primary),
                elements = parts.Where(p => p != primary).Select(CRevAssemblyElement.fromXml).ToList(),
            };
        }

        /// <summary>The project's assemblies.</summary>
        public static List<CRevSchematicAssembly> allAssemblies(Document document)
        {
            var info = document?.ProjectInformation;
            var text = info == null ? null : new CRevElementSettings(info).value(AssembliesStorageName);
            return string.IsNullOrEmpty(text) ? new List<CRevSchematicAssembly>() : XElement.Parse(text).Elements("Assembly").Select(fromXml).ToList();
        }

        /// <summary>The project's assembly of the id; null when it has none.</summary>
        public static CRevSchematicAssembly getAssembly(Document document, int assemblyId) => allAssemblies(document).FirstOrDefault(a => a.id == assemblyId);
    }
}
