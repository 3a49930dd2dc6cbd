// BelviLix element and calculation layer (Welvidor.BelviLix): a component product (an inline accessory) and its change to another size of its family.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevComponent : CRevProduct
    {
        public CRevComponent(FamilySymbol familySymbol) : base(familySymbol)
        {
        }

        /// <summary>
        /// Makes sure the project has a type of each component's family for the product its calculation chose: a copy of the
        /// component's type carrying the product's id, named by its code. A component whose product has no type is reported failed.
        /// </summary>
        internal static void loadFamiliesToProject(List<CRevProductElement> components, CRevOperationResult results, CRevThreadedProgressBar progressBar)
        {
            foreach (var component in components)
            {
                progressBar?.step();
                var data = component.calculationData;
                if (typeForProduct(component, data.newProductId, data.newProductCode, true) == null)
                    results.addResultMessage(CRevString.localStr(75620, "Sizing failed."), 75620, CRevResultMessage.ResultType.ERROR, component.element);
            }
        }

        /// <summary>Gives the component the type of its family for the product its calculation chose; false when there is none.</summary>
        internal static bool changeType(CRevProductElement component)
        {
            var data = component.calculationData;
            var symbol = typeForProduct(component, data.newProductId, data.newProductCode, false);
            if (symbol == null || component.famInstance == null) return false;
            if (!symbol.IsActive) symbol.Activate();
            if (symbol.Id != component.Symbol.Id) component.famInstance.Symbol = symbol;
            return true;
        }

        /// <summary>The type of the component's family whose product id is the one given; with create, a copy of the component's type made for it when there is none.</summary>
        private static FamilySymbol typeForProduct(CRevProductElement component, string productId, string productCode, bool create)
        {
            var symbol = component.Symbol;
            if (symbol?.Family == null || string.IsNullOrEmpty(productId)) return null;
            var document = symbol.Document;
            var existing = symbol.Family.GetFamilySymbolIds().Select(id => document.GetElement(id) as FamilySymbol)
                                 .FirstOrDefault(s => s?.LookupParameter("magiProductId")?.AsString() == productId);
            if (existing != null || !create || symbol.LookupParameter("magiProductId") == null) return existing;
            var copy = symbol.Duplicate(productCode ?? productId) as FamilySymbol;
            copy?.LookupParameter("magiProductId").Set(productId);
            return copy;
        }
    }
}
