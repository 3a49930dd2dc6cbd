/*
 * Pairs a Revit element of type TInstance with product data of type TProduct. Both properties can
 * be set, and Product keeps its default value when only the element is given.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Product
{
    public class ProductInstance<TInstance, TProduct> where TInstance : Autodesk.Revit.DB.Element
    {
        public ProductInstance(TInstance instance)
        {
            this.Instance = instance;
        }

        public ProductInstance(TInstance instance, TProduct product) : this(instance)
        {
            this.Product = product;
        }

        public TInstance Instance { get; set; }
        public TProduct Product { get; set; }
    }

}
