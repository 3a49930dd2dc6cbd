// BelviLix element and calculation layer (Welvidor.BelviLix): a product that is an assembly type, or a dataset's product (a family file and type) to load into the project; the project data a product's type carries.
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        private readonly CRevDatasetProductItem m_datasetItem;
        private string m_replacedProjectData;

        private CRevProduct(CRevAssemblyType assemblyType)
        {
            this.assemblyType = assemblyType;
        }

        private CRevProduct(CRevDatasetProductItem datasetItem)
        {
            m_datasetItem = datasetItem;
        }

        /// <summary>The assembly type of an assembly product; null for other products.</summary>
        public CRevAssemblyType assemblyType { get; }

        /// <summary>The product data the product's type carries in the project (its PRODUCT_PROJECT_DATA); null until fetched.</summary>
        public string projectData { get; private set; }

        public static CRevProduct create(CRevAssemblyType assemblyType) => assemblyType == null ? null : new CRevProduct(assemblyType);

        /// <summary>The dataset's product of the item, to load into the document.</summary>
        public static CRevProduct create(Document document, CRevDatasetProductItem item) => item == null ? null : new CRevProduct(item);

        /// <summary>Reads the project data the type carries.</summary>
        public void fetchProjectData(FamilySymbol symbol)
        {
            string data = null;
            projectData = CElementParameters.tryGetValue(symbol, CParamId.PRODUCT_PROJECT_DATA.ToString(), ref data) ? data : null;
        }

        /// <summary>Keeps the project data of the element's type, for the replacing type to take.</summary>
        public void fetchReplacementTypeData(CRevProductElement replaced)
        {
            string data = null;
            var type = replaced.element.Document.GetElement(replaced.element.GetTypeId());
            m_replacedProjectData = CElementParameters.tryGetValue(type, CParamId.PRODUCT_PROJECT_DATA.ToString(), ref data) ? data : null;
        }

        /// <summary>
        /// Loads the dataset product's family into the document (unless it is there) and gives back
        /// its type, made by duplicating a type of the family when the family lacks it; the type takes
        /// the replaced type's project data. Null when the family can't be loaded.
        /// </summary>
        public unsafe ElementType loadToProjectAndSetParams(Document document, CMrvProject* project)
        {
            if (m_datasetItem == null) return familySymbol;
            var family = familyOf(document);
            if (family == null && (!File.Exists(m_datasetItem.familyPath) || !document.LoadFamily(m_datasetItem.familyPath, out family)))
            {
                return null;
            }
            var symbols = family.GetFamilySymbolIds().Select(id => document.GetElement(id)).OfType<FamilySymbol>().ToList();
            ElementType type = symbols.FirstOrDefault(s => s.Name == m_datasetItem.typeName) ?? symbols.FirstOrDefault()?.Duplicate(m_datasetItem.typeName);
            if (type != null && m_replacedProjectData != null)
            {
                type.LookupParameter(CParamId.PRODUCT_PROJECT_DATA.ToString())?.Set(m_replacedProjectData);
            }
            return type;
        }

        /// <summary>The native product family made of the product: its family and type names.</summary>
        public CProductFamily createProductFamily() => new CProductFamily
        {
            RfaName = familySymbol?.FamilyName ?? m_datasetItem?.familyName,
            ProductID = familySymbol?.Name ?? m_datasetItem?.typeName
        };

        private Family familyOf(Document document)
            => new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == m_datasetItem.familyName);

        private (bool, bool) datasetItemInProject(Document document)
        {
            var family = familyOf(document);
            return (family != null, family != null && family.GetFamilySymbolIds().Any(id => document.GetElement(id)?.Name == m_datasetItem.typeName));
        }
    }
}
