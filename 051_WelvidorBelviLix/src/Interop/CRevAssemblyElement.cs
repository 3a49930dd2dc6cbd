// BelviLix element and calculation layer (Welvidor.BelviLix): one part of a schematic assembly: a symbol or a line, by family and type, placed relative to the assembly's origin.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix
{
    public class CRevAssemblyElement
    {
        /// <summary>A displacement from the assembly's origin, in feet.</summary>
        public class Vector
        {
            public Vector(double x, double y, double z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }

            public double x { get; }
            public double y { get; }
            public double z { get; }

            public XYZ xyz() => new XYZ(x, y, z);

            public override string ToString() => string.Join(";", new[] { x, y, z }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));

            public static Vector parse(string text)
            {
                var v = (text ?? "0;0;0").Split(';').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return new Vector(v[0], v[1], v[2]);
            }

            public static Vector of(XYZ point) => new Vector(point.X, point.Y, point.Z);
        }

        public AssemInstallationTypeEnum installationType { get; private set; }

        public string familyName { get; private set; }

        public string typeName { get; private set; }

        /// <summary>Where a symbol stands, or where a line starts.</summary>
        public Vector offset { get; private set; }

        /// <summary>Where a line ends; null for a symbol.</summary>
        public Vector endOffset { get; private set; }

        /// <summary>The part of an element placed in a view, relative to the origin; null for an element that is neither placed at a point nor along a line.</summary>
        public static CRevAssemblyElement fromElement(Element element, XYZ origin)
        {
            var type = element.Document.GetElement(element.GetTypeId()) as ElementType;
            var result = new CRevAssemblyElement { familyName = type?.FamilyName ?? string.Empty, typeName = type?.Name ?? string.Empty };
            if (element.Location is LocationCurve curve)
            {
                result.installationType = AssemInstallationTypeEnum.InstallTypeLine;
                result.offset = Vector.of(curve.Curve.GetEndPoint(0) - origin);
                result.endOffset = Vector.of(curve.Curve.GetEndPoint(1) - origin);
                return result;
            }
            if (element.Location is LocationPoint point)
            {
                result.installationType = AssemInstallationTypeEnum.InstallTypeSymbol;
                result.offset = Vector.of(point.Point - origin);
                return result;
            }
            return null;
        }

        public XElement toXml(bool primary) => new XElement("Element",
            new XAttribute("type", installationType), new XAttribute("family", familyName), new XAttribute("symbol", typeName),
            new XAttribute("offset", offset), endOffset == null ? null : new XAttribute("end", endOffset), new XAttribute("primary", primary));

        public static CRevAssemblyElement fromXml(XElement xml) => new CRevAssemblyElement
        {
            installationType = (AssemInstallationTypeEnum)System.Enum.Parse(typeof(AssemInstallationTypeEnum), (string)xml.Attribute("type")),
            familyName = (string)xml.Attribute("family") ?? string.Empty,
            typeName = (string)xml.Attribute("symbol") ?? string.Empty,
            offset = Vector.parse((string)xml.Attribute("offset")),
            endOffset = xml.Attribute("end") == null ? null : Vector.parse((string)xml.Attribute("end")),
        };

        /// <summary>
        /// Places the part in the active view at the point: a symbol of the project's type of the
        /// family, or a line of the type among the line families. Null, with the error text, when
        /// the type is not there.
        /// </summary>
        public Element createNewInstance(UIDocument uiDocument, XYZ point, CRevSchematicInstallation installation, List<Family> lineFamilies, ref string error)
        {
            var document = uiDocument.Document;
            IEnumerable<FamilySymbol> candidates = installationType == AssemInstallationTypeEnum.InstallTypeLine
                ? lineFamilies.SelectMany(f => f.GetFamilySymbolIds()).Select(id => document.GetElement(id)).OfType<FamilySymbol>()
                : new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>();
            var symbol = candidates.FirstOrDefault(s => s.FamilyName == familyName && s.Name == typeName);
            if (symbol == null)
            {
                error = string.Format("The symbol {0} ({1}) was not found in the project.", typeName, familyName);
                return null;
            }
            if (!symbol.IsActive)
                symbol.Activate();
            var view = uiDocument.ActiveView;
            return installationType == AssemInstallationTypeEnum.InstallTypeLine
                ? document.Create.NewFamilyInstance(Line.CreateBound(point + offset.xyz(), point + endOffset.xyz()), symbol, view)
                : document.Create.NewFamilyInstance(point + offset.xyz(), symbol, view);
        }
    }
}
