// BelviLix element and calculation layer (Welvidor.BelviLix): a product placed on (attached to) another product's instance,
// e.g. a back box on an electrical device.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevAttachedProduct
    {
        public CRevProductFamily productFamily { get; set; }

        /// <summary>The product of a placed attachment; null while the add-in's data of the document doesn't hold its family.</summary>
        public static CRevAttachedProduct create(FamilyInstance instance)
        {
            if (instance?.Symbol == null || !CRevDocument.get(instance.Document).virtualData.containsFamily(instance.Symbol.Family))
                return null;
            return new CRevAttachedProduct { productFamily = CRevProductFamily.create(instance) };
        }

        /// <summary>The product of a family type, to be attached.</summary>
        public static CRevAttachedProduct create(FamilySymbol symbol) => symbol == null ? null : new CRevAttachedProduct { productFamily = CRevProductFamily.create(symbol) };
    }
}
