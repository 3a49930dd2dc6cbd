// BelviLix element and calculation layer (Welvidor.BelviLix): a product's place in the product database (class, family, sizes, code)
// and the connection size a resized component takes.
using System;
using System.Linq;
using Autodesk.Revit.DB;
using MagiQpdSrv;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>The product's part class, from its type's part class parameter.</summary>
        public CRevProductClassification classification
            => new CRevProductClassification((partClassId)(familySymbol.LookupParameter(CParamId.AI_partClassID.ToString())?.AsInteger() ?? 0));

        /// <summary>The id of the product family in the product database, carried by the Revit family.</summary>
        public string productFamilyId => new CMagiProductData(familySymbol.Family).productFamilyId;

        /// <summary>The id of the product (its size) in the product database, carried by the family type.</summary>
        public string productId => familySymbol.LookupParameter("magiProductId")?.AsString();

        /// <summary>Whether the product's size follows its connections: every size of its family in the database has a connection size.</summary>
        public bool isDimensionDrivenComponent
        {
            get
            {
                var sizes = familySizes(productFamilyId);
                return sizes.Length > 0 && sizes.All(s => connectionSize(s) != null);
            }
        }

        /// <summary>Starts the element's calculation data from the product it is now: its id, code and connection size.</summary>
        public void fetchCalculationData(CRevProductElement element)
        {
            element.calculationData.newProductId = productId;
            element.calculationData.newProductCode = productCode(productId);
            element.calculationData.newSize = element.size;
        }

        /// <summary>Gives the component's duct connectors the size its calculation chose.</summary>
        public static void setDuctConnectionSize(CRevProductElement component) => setConnectionSize(component, Domain.DomainHvac);

        /// <summary>Gives the component's pipe connectors the size its calculation chose.</summary>
        public static void setPipeConnectionSize(CRevProductElement component) => setConnectionSize(component, Domain.DomainPiping);

        private static void setConnectionSize(CRevProductElement component, Domain domain)
        {
            var size = component.calculationData.newSize;
            if (size == null) return;
            foreach (var c in component.endConnectors.connectorsByDomain(domain))
                if (c.isRound() == (size.Shape == ConnectorProfileType.Round))
                    c.size = size;
        }

        /// <summary>The sizes of the product family in the product database; none when it has no id or is not there.</summary>
        internal static CProductSearchItem[] familySizes(string familyId)
        {
            var sizes = new CProductSearchItem[0];
            if (string.IsNullOrEmpty(familyId)) return sizes;
            using (var search = new CProductSearch())
            {
                var family = new CProductSearchItem();
                family.initFamilyItem(partClassId.ANY, familyId);
                return search.getSizeNodesOf(ref family, ref sizes) ? sizes : new CProductSearchItem[0];
            }
        }

        /// <summary>The code of the product (size) in the product database, or null.</summary>
        internal static string productCode(string productId)
        {
            if (string.IsNullOrEmpty(productId)) return null;
            using (var search = new CProductSearch())
            {
                var size = new CProductSearchItem();
                size.initSizeItem(partClassId.ANY, null, productId);
                return search.checkSizeNode(ref size) ? size.code : null;
            }
        }

        /// <summary>A product size's connection size in internal units (round when the database gives no height), or null.</summary>
        internal static DimensionData connectionSize(CProductSearchItem size)
        {
            var connection = new CConnectionSize();
            using (var search = new CProductSearch())
            {
                if (!search.getConnectionSizeOf(ref size, ref connection)) return null;
            }
            double width = UnitUtils.ConvertToInternalUnits(connection.width, UnitTypeId.Millimeters);
            return connection.isRectangular()
                ? new DimensionData(width, UnitUtils.ConvertToInternalUnits(connection.height, UnitTypeId.Millimeters))
                : new DimensionData(width);
        }
    }
}
