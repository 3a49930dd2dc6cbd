/*
 * Wraps an IProductListItem for one product size so it can appear in lists while also exposing
 * that size's properties through CPropertyProduct. Images, the search item, process info, copyFrom
 * and ToString are forwarded to the wrapped item. Properties and tool availability are queried
 * from the product searcher singleton for the wrapped item's search item. The diagram, sound and
 * operation-point members throw NotSupportedException, so those requests must go to
 * CProductPropertiesItem objects.
 */
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using System;
using System.Collections.Generic;

namespace QProductProperties
{
    using Point = System.Drawing.Point;
    using Size = System.Drawing.Size;
    using Image = System.Drawing.Image;

    class CPropertySizeListITem : CPropertyProduct, IProductListItem, IProductPropertiesItem
    {
        private IProductListItem m_sListItem;

        /// <summary>
        /// Properties are fetched immediately, so the wrapped item must already carry its search
        /// item.
        /// </summary>
        public CPropertySizeListITem(IProductListItem sli) {
            m_sListItem = sli;
            fetchProperties();
        }

        //list item methods
        public Image productImage { get { return m_sListItem.productImage; } }

        public Image previewImage {
            get {
                return m_sListItem.previewImage;
            }
            set {
                m_sListItem.previewImage = value;
            }
        }

        public CProductSearchItem productItem {
            get {
                return m_sListItem.productItem;
            }
        }


        public CProductProcessInfo processInfo {
            get {
                return m_sListItem.processInfo;
            }
        }

        public void copyFrom(IProductItem ctrl) {
            m_sListItem.copyFrom(ctrl);
        }

        public virtual bool getTechDiagram(processId process, out CDiagram diagram, out System.Drawing.Image diagramPng, System.Drawing.Size diagramSize) {
            throw new NotSupportedException();
        }

        public virtual bool getSoundGraph(processId process, out System.Drawing.Image soundPng, System.Drawing.Size soundSize) {
            throw new NotSupportedException();
        }

        public virtual void setOperationPoint(processId process, int x, int y, System.Drawing.Size diagramSize, float? adjustment) {
            throw new NotSupportedException();
        }

        public virtual void setAdjustedOperationPoint(processId process, float qv_ls, float? adjustment) {
            throw new NotSupportedException();
        }

        public virtual bool getOperationPoint(processId process, out COperationPoint op) {
            throw new NotSupportedException();
        }

        public bool hasSoundData(processId process) {
            throw new NotSupportedException();
        }

        public override String ToString() {
            return m_sListItem.ToString();
        }

        public bool hasProperties {
            get {
                return m_props.Count > 0;
            }
        }

        /// <summary>
        /// Same searcher query as CProductPropertiesItem.hasWebLink, run on the wrapped item's
        /// search item; false when the query fails.
        /// </summary>
        public bool hasWebLink {
            get {
                CProductSearchItem psi = productItem;
                bool hasInternetLink, hasDesignTool;
                hasInternetLink = hasDesignTool = false;
                if (CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psi, ref hasInternetLink, ref hasDesignTool)) {
                    return hasInternetLink;
                }
                return false;
            }
        }

        /// <summary>
        /// Same query, returning the design-tool flag instead.
        /// </summary>
        public bool hasDesignSoftware {
            get {
                CProductSearchItem psi = productItem;
                bool hasInternetLink, hasDesignTool;
                hasInternetLink = hasDesignTool = false;

                if (CProductSearchManager.instance.productSearcher.checkAdditionalToolAvailable(ref psi, ref hasInternetLink, ref hasDesignTool)) {
                    return hasDesignTool;
                }
                return false;
            }
        }

        /// <summary>
        /// Size entries have no sizes of their own; each call returns a fresh empty list.
        /// </summary>
        public List<CPropertySizeListITem> sizes {
            get {
                return new List<CPropertySizeListITem>();
            }
        }

        /// <summary>
        /// Appends the searcher's properties for the wrapped item's search item, and adds nothing
        /// when the query fails.
        /// </summary>
        private void fetchProperties() {
            CProductSearchItem sizePsi = productItem;
            CPropertyItem[] props = new CPropertyItem[0];
            if (CProductSearchManager.instance.productSearcher.getProductPropertiesInfo(ref sizePsi, ref props)) {
                List<CPropertyItem> lProps = new List<CPropertyItem>(props);
                addProperties(lProps);
            }
        }
    }
}
