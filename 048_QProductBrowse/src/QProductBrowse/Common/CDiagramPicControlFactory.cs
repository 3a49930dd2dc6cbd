using System.Windows.Forms;
using QProductBrowse.Interfaces;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Picks the diagram control for a product: pump, radiator or flow product diagram.
    /// </summary>
    internal static class CDiagramPicControlFactory
    {
        public static CDiagramPicControl createDiagramPicControl(TabControl tab, IProductItem pi)
        {
            if (CProductItemUtils.isPumpProductItem(pi.productItem)) return new CPumpProductDiagram(tab);
            if (CProductItemUtils.isRadiatorProductItem(pi.productItem)) return new CRadiatorProductDiagram(tab);
            return new CFlowProductDiagram(tab);
        }
    }
}
