/*
 * Abstract base for commands that handle several products at once: derived classes supply
 * selectProducts and installProducts. The single-product overrides inherited from CExtAddProduct
 * return no product, report no install and accept installation data as is. When the command
 * finishes, the held product list is disposed unless m_lineArrayInst is set.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public abstract class CExtAddMultiProduct : CExtAddProduct
    {
        private List<CRevProduct> m_productList;

        private protected override void finishCommand()
        {
            // A null list is skipped, and the null-conditional call passes over null entries.
            if (!m_lineArrayInst && m_productList != null)
            {
                foreach (var revProduct in m_productList)
                {
                    revProduct?.Dispose();
                }
            }
        }
        private protected override CRevProduct selectProduct()
        {
            CRevProduct product = null;

            return product;
        }
        private protected override bool installProduct(CRevProduct product)
        {
            return false;
        }
        private protected virtual unsafe bool fillInstallatioDataStructureForDlg(List<CRevProduct> productList, CMrvDeviceInstallationInfo* iData)
        {
            bool res = true;

            return res;
        }

        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            return true;
        }

        private protected abstract List<CRevProduct> selectProducts();
        private protected abstract bool installProducts(List<CRevProduct> productList);
    }
}
