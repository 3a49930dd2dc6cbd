// BelviLix element and calculation layer (Welvidor.BelviLix): the products attached to a product: its defaults, as the
// dataset gives them, and the back box the user picks among the document's types.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevProductUtils
    {
        /// <summary>The dataset attribute naming a default attached product ("family : type"); a product may have several.</summary>
        public const string AttachedProductAttribute = "AID_ATTACHEDPRODUCT";

        private static string typeName(FamilySymbol symbol) => symbol.FamilyName + " : " + symbol.Name;

        /// <summary>
        /// The default attached product of the index (0, 1, ...) of the product: the type of the
        /// document named by the index-th attached product attribute of the product's dataset
        /// entry (found by its family's name). Null past the last one.
        /// </summary>
        public static CRevAttachedProduct findDefaultAttahment(Document doc, CRevProduct product, int index)
        {
            if (product == null || index < 0)
                return null;
            var entry = product.datasetProduct ?? CRevDocument.get(doc).dataset?.products.FirstOrDefault(p => p.name == product.familySymbol.FamilyName);
            var names = entry?.attributes.Where(a => a.name == AttachedProductAttribute).Select(a => a.attributeValueString).ToList();
            if (names == null || index >= names.Count)
                return null;
            var symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().FirstOrDefault(s => typeName(s) == names[index]);
            return CRevAttachedProduct.create(symbol);
        }

        /// <summary>The user picks a back box among the document's types of electrical fixtures and generic models; false when the user cancels.</summary>
        public static bool selectBackBox(IntPtr owner, Document doc, ref CRevAttachedProduct backBox, bool multiple)
        {
            var categories = new List<BuiltInCategory> { BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_GenericModel };
            var symbols = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.Category != null && categories.Contains((BuiltInCategory)s.Category.Id.Value)).OrderBy(typeName).ToList();
            int index = CRevListDialog.choose(owner, "Back box", symbols.Select(typeName).ToList());
            if (index < 0)
                return false;
            backBox = CRevAttachedProduct.create(symbols[index]);
            return true;
        }
    }
}
