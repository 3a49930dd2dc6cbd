// BelviLix element and calculation layer (Welvidor.BelviLix): linked elements in other open projects, and a product's schematic symbol.
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public static partial class CRevSchematicUtils
    {
        /// <summary>The product type's setting that names its schematic symbol family (a family name or an rfa file).</summary>
        public const string SchematicSymbolStorageName = "MC Schematic Symbol";

        /// <summary>The linked element in the open project of the link's project id; null when that project is not open.</summary>
        public static Element elementByLinkId(ObjectId linkId)
        {
            var documents = RALBERENInteropModule.activeAddIn?.UIApp?.Application?.Documents;
            var doc = documents?.Cast<Document>().FirstOrDefault(d => !d.IsFamilyDocument && d.ProjectInformation?.UniqueId == linkId.ProjectId);
            return doc?.GetElement(linkId.UniqueId);
        }

        /// <summary>
        /// The file of the project the link leads to: an open project's, else a loaded link's of
        /// the document; empty when neither is found.
        /// </summary>
        public static string projectPathByLinkId(Document doc, ObjectId linkId)
        {
            var documents = RALBERENInteropModule.activeAddIn?.UIApp?.Application?.Documents?.Cast<Document>()
                ?? Enumerable.Empty<Document>();
            var linked = documents.Concat(new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().Select(l => l.GetLinkDocument()))
                .FirstOrDefault(d => d != null && d.ProjectInformation?.UniqueId == linkId.ProjectId);
            return linked?.PathName ?? string.Empty;
        }

        /// <summary>
        /// The schematic symbol the product's type names: the first type of the project's family
        /// of that name, the family loaded from the file the name gives when the project lacks it.
        /// Null when the type names none or it can't be had.
        /// </summary>
        public static FamilySymbol FindOrLoadSchematicSymbol(FamilyInstance instance)
        {
            var named = instance?.Symbol == null ? null : new CRevElementSettings(instance.Symbol).value(SchematicSymbolStorageName);
            if (string.IsNullOrEmpty(named))
                return null;
            var family = CRevFamilyLoader.loadFamily(instance.Document, named);
            return family?.GetFamilySymbolIds().Select(id => instance.Document.GetElement(id)).OfType<FamilySymbol>().FirstOrDefault();
        }
    }
}
