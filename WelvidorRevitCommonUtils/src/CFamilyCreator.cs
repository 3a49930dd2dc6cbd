// Plain stand-in for the family builder of the product database (which turns a product's database
// stream into a Revit family's geometry, connectors and types; it needs the native product-database
// library, which can't be had): it builds the family from a template of the templates folder (its
// category named in the template's file name), names it, gives it the product's type and the parameters
// its product class asks for, and loads it into the project.
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using MagiQpdSrv;
using Newtonsoft.Json.Linq;
using Welvidor.RevitAPI.Unit.ForgeSupport;

namespace Welvidor.RevitCommonUtils
{
    public partial class CFamilyCreator
    {
        private readonly Application application;
        private readonly Document document;
        private readonly string templatesFolder;

        public CFamilyCreator(Application application, Document document, string templatesFolder)
        {
            this.application = application;
            this.document = document;
            this.templatesFolder = templatesFolder;
        }

        /// <summary>
        /// Builds and loads the family named settings.RfaName (or adds to it when the project has it)
        /// a type named after the product (the variant when there is one); symbol is that type. Runs in
        /// the caller's transaction.
        /// </summary>
        public COperationResult CreateFamily(CProductDataSettings settings, Transaction transaction, ref FamilySymbol symbol)
        {
            var result = new COperationResult();
            if (string.IsNullOrEmpty(settings?.RfaName))
            {
                result.Fail(settings?.ProductID ?? "", "No family name.");
                return result;
            }

            var typeName = string.IsNullOrEmpty(settings.VariantID) ? settings.ProductID : settings.VariantID;
            typeName = string.IsNullOrEmpty(typeName) ? settings.RfaName : typeName;
            var existing = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == settings.RfaName);
            Document familyDocument;
            if (existing != null)
            {
                familyDocument = document.EditFamily(existing);
            }
            else
            {
                var template = Directory.Exists(templatesFolder) ? Directory.GetFiles(templatesFolder, "*.rft").OrderBy(f => f).FirstOrDefault() : null;
                familyDocument = application.NewFamilyDocument(template);
                familyDocument.OwnerFamily.FamilyCategory = Category.GetCategory(familyDocument, TemplateCategory(template));
                familyDocument.SaveAs(Path.Combine(Path.GetTempPath(), settings.RfaName + ".rfa"));
            }

            familyDocument.FamilyManager.NewType(typeName);
            AddProductClassParameters(familyDocument, settings);
            var family = familyDocument.LoadFamily(document);
            symbol = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.Family?.Id == family.Id && s.Name == typeName);
            if (symbol == null)
                result.Fail(settings.RfaName, "The family has no type.");
            else if (!symbol.IsActive)
                symbol.Activate();
            return result;
        }

        /// <summary>
        /// An air device (supply, extract, exhaust or outdoor air product, by the class of its entry in the
        /// product's database stream) carries the ventilation flow that the add-ins write on its instances.
        /// </summary>
        private static void AddProductClassParameters(Document familyDocument, CProductDataSettings settings)
        {
            var stream = settings.SourceQb == null ? "" : Encoding.UTF8.GetString(settings.SourceQb.ToArray()).Trim();
            if (!stream.StartsWith("[") || familyDocument.FamilyManager.get_Parameter("MC Ventilation Flow") != null)
                return;
            var entries = JArray.Parse(stream);
            var entry = entries.FirstOrDefault(e => (string)e["Id"] == settings.ProductID || (string)e["Id"] == settings.VariantID)
                // a size variant is of its family's class: the family record lists it among its available sizes (attribute 1604)
                ?? entries.FirstOrDefault(e => e["Attributes"]?["1604"] is JArray sizes && sizes.Values<string>().Contains(settings.ProductID));
            var partClass = entry == null ? partClassId.PCID_UNKNOWN : QpdSrv.qpdClassIdToPcId((uint)entry["ClassId"]);
            if (partClass == partClassId.dSupplyType || partClass == partClassId.dExtractType || partClass == partClassId.dExhaustType || partClass == partClassId.dOutdoorType)
                familyDocument.FamilyManager.AddParameter("MC Ventilation Flow", FBuiltInParameterGroup.GetId("PG_MECHANICAL_AIRFLOW"), FParameterType.GetId("HVACAirflow"), true);
        }

        /// <summary>The category a family template makes (named in its file name); a generic model otherwise.</summary>
        private static BuiltInCategory TemplateCategory(string template)
        {
            var name = Path.GetFileNameWithoutExtension(template ?? "");
            if (name.Contains("Mechanical Equipment")) return BuiltInCategory.OST_MechanicalEquipment;
            if (name.Contains("Air Terminal")) return BuiltInCategory.OST_DuctTerminal;
            if (name.Contains("Duct Accessory")) return BuiltInCategory.OST_DuctAccessory;
            if (name.Contains("Pipe Accessory")) return BuiltInCategory.OST_PipeAccessory;
            return BuiltInCategory.OST_GenericModel;
        }
    }
}
