using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The product steps of the valve installation: the valves are the pipe accessory types of the
    /// document, each placed on the radiators by the product installer.
    /// </summary>
    public partial class CExtAddValveToRadiator
    {
        /// <summary>
        /// The valve types that can be placed: the pipe accessory types loaded in the document; null
        /// when there is none.
        /// </summary>
        private protected override List<CRevProduct> selectProducts()
        {
            List<CRevProduct> products = ElementIterGeneric.Elements<FamilySymbol>(m_document)
                .Where(fs => fs.Category != null && fs.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeAccessory)
                .Select(CRevProduct.create)
                .ToList();
            GC.KeepAlive(this);
            return products.Count == 0 ? null : products;
        }

        /// <summary>
        /// Each valve is offered to the user for placing in turn; true when at least one was placed.
        /// </summary>
        private protected override bool installProducts(List<CRevProduct> productList)
        {
            bool installed = false;
            if (productList != null)
            {
                foreach (CRevProduct product in productList)
                {
                    if (product != null && new CRevProductInstaller(m_uiDocument, product).promptToInstall() != null)
                    {
                        installed = true;
                    }
                }
            }
            GC.KeepAlive(this);
            return installed;
        }
    }
}
