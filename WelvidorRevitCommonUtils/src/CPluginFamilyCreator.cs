// Plain stand-in for the plug-ins' family builder (which draws a family from an XML family description:
// product class, database files, model parameters; it needs the native product-database library, which
// can't be had): it reads the family's name, product and template folder from the description and builds
// the family as CFamilyCreator does.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    public class CPluginFamilyCreator
    {
        private readonly Application application;
        private readonly Document document;
        private readonly Stream description;

        public CPluginFamilyCreator(Application application, Document document, Stream description)
        {
            this.application = application;
            this.document = document;
            this.description = description;
        }

        /// <summary>The type of the family built, or null when the description names no family or building fails.</summary>
        public FamilySymbol CreateFamily()
        {
            description.Position = 0;
            var xml = XDocument.Load(description);
            string Value(string name) => xml.Descendants().FirstOrDefault(e => e.Name.LocalName == name && !e.HasElements)?.Value;
            var settings = new CProductDataSettings { RfaName = Value("RfaName"), ProductID = Value("ProductId") };
            FamilySymbol symbol = null;
            var result = new CFamilyCreator(application, document, Value("TemplateFolder")).CreateFamily(settings, null, ref symbol);
            return result.result == COperationResult.ResultType.Success ? symbol : null;
        }
    }
}
