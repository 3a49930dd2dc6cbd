// BelviLix element and calculation layer (Welvidor.BelviLix): the product's code and its dataset data (part class, attributes),
// written onto its family's types.
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct : IRevProduct
    {
        /// <summary>The dataset attribute naming the product's 2D symbol family.</summary>
        public const string SymbolAttribute = "AID_REF2DSYMBOL_";

        /// <summary>The dataset attribute naming the product's additional 2D symbol family.</summary>
        public const string AdditionalSymbolAttribute = "AID_ADDITIONALSYMBOL";

        /// <summary>The part class of the product data; 0 while none is known.</summary>
        public int partClass { get; set; }

        /// <summary>The product's entry in the dataset; null while none is known.</summary>
        public CRevDatasetProduct datasetProduct { get; set; }

        /// <summary>The code of the product in the product database, else the type's article number, else the type's name.</summary>
        public string code
        {
            get
            {
                string article = productCode(productId) ?? familySymbol.LookupParameter(CParamId.DBRtypeArticleNumber.ToString())?.AsString();
                return string.IsNullOrEmpty(article) ? familySymbol.Name : article;
            }
        }

        /// <summary>The id of the product family in the product database, else the product's dataset id, else its family's name.</summary>
        public string headerId => !string.IsNullOrEmpty(productFamilyId) ? productFamilyId : datasetProduct?.id ?? familySymbol.FamilyName;

        /// <summary>
        /// The product of the family type in the document, joined to its dataset entry of the id
        /// and part class; product stays null when the document has no such type.
        /// </summary>
        public static void fetchMrvDataFromDataset(CRevDocument document, ref CRevProduct product, int productClass, string familyName, string typeName, string productId)
        {
            var symbol = new FilteredElementCollector(document.document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.FamilyName == familyName && s.Name == typeName);
            if (symbol == null)
                return;
            product = create(symbol);
            product.partClass = productClass;
            product.datasetProduct = document.dataset?.findProduct(productId, productClass);
        }

        /// <summary>
        /// Writes the names of the product's 2D symbol and additional 2D symbol (as the dataset gives
        /// them) to each type of the family that has such parameters, in a transaction of its own.
        /// The family stays the same one.
        /// </summary>
        public void update2DSymbols(CRevDocument document, int productClass, ref Family family, bool symbol, bool additionalSymbol)
        {
            if (datasetProduct == null || family == null)
                return;
            Document doc = document.document;
            using (var transaction = new Transaction(doc, "Update 2D symbols"))
            {
                transaction.Start();
                foreach (var type in family.GetFamilySymbolIds().Select(doc.GetElement))
                {
                    if (symbol)
                        type.LookupParameter(SymbolAttribute)?.Set(datasetProduct.attribute(SymbolAttribute) ?? string.Empty);
                    if (additionalSymbol)
                        type.LookupParameter(AdditionalSymbolAttribute)?.Set(datasetProduct.attribute(AdditionalSymbolAttribute) ?? string.Empty);
                }
                transaction.Commit();
            }
        }

        /// <summary>Writes the product's part class and its dataset attributes to the parameters of the same names of the element (the type); in the caller's transaction.</summary>
        public void setSymbolParameters(CRevElement element)
        {
            element.element.LookupParameter(CParamId.AI_partClassID.ToString())?.Set(partClass);
            if (datasetProduct == null)
                return;
            foreach (var attribute in datasetProduct.attributes)
            {
                var parameter = element.element.LookupParameter(attribute.name);
                if (parameter != null && !parameter.IsReadOnly)
                    parameter.SetValueString(attribute.attributeValueString ?? string.Empty);
            }
        }
    }
}
