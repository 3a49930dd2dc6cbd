/*
 * Wraps size items in view models for a tree view and builds the size tree from product codes.
 * Codes are split at a separator into nested groups. A node whose product has sub-nodes is
 * expanded at construction by querying the calling thread's searcher, which replaces the product
 * with child items. Child view models are created lazily from the model's items and inherit the
 * product change delegate. Selecting a leaf that still carries a product reports it through that
 * delegate, and expanding a node starts asynchronous wireframe image loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserControlLib.WPF.ViewModels;
using QProductBrowse.Interfaces;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using System.Windows;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Viewmodel Implementierung für eine TreeViewItem, die für ein CSizeItem dargestellt wird.
    /// </summary>
    class CSizeItemVM : CBaseViewModel
    {
        private CSizeItem m_Model;

        public CSizeItemVM(CSizeItem pModel)
        {
            this.m_Model = pModel;

            if (m_Model.IsRoot)
                this.IsExpanded = true;

            // Sub-nodes are fetched only when the model has none yet. If any come back, the
            // product is cleared, which turns the node into a pure branch, so selecting it no
            // longer fires the product change delegate.
            if (m_Model.Product != null && m_Model.Items.Count == 0 && m_Model.Product.hasSubNodes())
            {
                m_Model.Items = GetSubItems();
                if (m_Model.Items.Count > 0)
                    m_Model.Product = null;
            }

            PropertyChanged += CSizeItemVM_PropertyChanged;
        }

        /// <summary>
        /// Handler Delegate für Produktauswahlveränderung
        /// </summary>
        private DHandleProductChange m_ProductChangeDelegate;
        public DHandleProductChange ProductChangeDelegate
        {
            get { return m_ProductChangeDelegate; }
            set 
            { 
                m_ProductChangeDelegate = value;
                // Reading Items here builds the child view models if needed, so the delegate
                // reaches every level of the tree.
                this.Items.ForEach(delegate(CSizeItemVM sivm) { sivm.ProductChangeDelegate = value; });
            }
        }

        /// <summary>
        /// Anzeigename für TreeViewItem
        /// </summary>
        public string Name
        {
            get
            {
                return m_Model.Name;
            }
            set
            {
                m_Model.Name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gibt an, ob dieses Item gerade ausgewählt ist
        /// </summary>
        public bool SizeItemIsSelected
        {
            get
            {
                return m_Model.IsSelected;
            }
            set
            {
                if (m_Model.IsSelected != value)
                {
                    m_Model.IsSelected = value;
                    this.OnPropertyChanged("SizeItemIsSelected");
                }
            }
        }

        /// <summary>
        /// Gibt an, ob dieses Item geöffnet ist
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return m_Model.IsExpanded;
            }
            set
            {
                if (m_Model.IsExpanded != value)
                {
                    m_Model.IsExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Viewmodel Bindings zu Sub-Items
        /// </summary>
        private List<CSizeItemVM> m_items;
        public List<CSizeItemVM> Items
        {
            get
            {
                if (m_items == null)
                {
                    m_items = new List<CSizeItemVM>();
                    foreach (CSizeItem pItem in m_Model.Items)
                    {
                        CSizeItemVM pViewModel = new CSizeItemVM(pItem);
                        // A child opens only when this node is open and the child was already open
                        // or has fewer than 30 children. For example, under an open parent a child
                        // with 12 items opens, while one with 45 stays closed. Reading
                        // pViewModel.Items builds that child's own children first.
                        pViewModel.IsExpanded = this.IsExpanded && (pViewModel.IsExpanded || pViewModel.Items.Count < 30);
                        m_items.Add(pViewModel);
                    }
                }
                return m_items;
            }
        }

        /// <summary>
        /// Liest aus den übergebenen Informationen die Baumstruktur der der TreeView unter der entsprechenden Hierarchie aus.
        /// </summary>
        /// <param name="pSubItems"></param>
        /// <param name="pOwner"></param>
        /// <returns></returns>
        public static CSizeItem GetSizeTree(MagiQpdSrv.CProductSearchItem[] pSubItems, IProductItem pOwner)
        {
            // The root gets the parsed groups and each group is minimized. Then the raw search
            // items and the owner are passed to the root through SetRootItems.
            CSizeItem pRootItem = new CSizeItem(CSizeItem.ROOT);
            pRootItem.Items = ParseToList(pSubItems);

            foreach (CSizeItem pItem in pRootItem.Items){
                pItem.Minimize();
            }

            pRootItem.SetRootItems(pSubItems.ToList<MagiQpdSrv.CProductSearchItem>(),pOwner);
            return pRootItem;
        }

        /// <summary>
        /// Liest die CProductSearchItem pro Hierarchiestufe aus.
        /// </summary>
        /// <returns></returns>
        public static List<CSizeItem> ParseToList(MagiQpdSrv.CProductSearchItem[] pSubItems)
        {
            List<string> strList = new List<string>();
            foreach ( MagiQpdSrv.CProductSearchItem item in pSubItems )
            {
                string itemCode = item.code;
                // Items without a code are left out of the size tree.
                if( !String.IsNullOrEmpty(itemCode) ){
                    strList.Add( itemCode );
                }
            }

            return ParseToList(strList);
        }

        private static List<CSizeItem> ParseToList(List<string> pSubItems)
        {
            Dictionary<string, List<string>> dictMap = new Dictionary<string, List<string>>();
            HashSet<string> uniqueCodes = new HashSet<string>();
            foreach (string item in pSubItems)
            {
                // Only the first separator splits the code. The prefix becomes the group key, and
                // the rest, which may hold more separators, is parsed again one level down.
                if (item.Contains(CSizeItem.SEPARATOR))
                {
                    int sepIdx = item.IndexOf(CSizeItem.SEPARATOR);
                    string key = item.Substring(0, sepIdx);
                    string sub = item.Substring(sepIdx + 1);

                    List<string> list;
                    if (dictMap.TryGetValue(key,out list)){
                        list.Add(sub);
                    }else{
                        dictMap.Add(key, new List<string>(){sub});
                    }
                }
                else if (!uniqueCodes.Contains(item))
                {
                    uniqueCodes.Add(item);
                }
            }
            List<CSizeItem> result = new List<CSizeItem>();
            IEnumerable<CSizeItem> uniqueItems = uniqueCodes.Cast<string>().Select(item => new CSizeItem(item));
            result.AddRange(uniqueItems.ToList());

            foreach (KeyValuePair<string, List<string>> pair in dictMap)
            {
                CSizeItem tmp = new CSizeItem(pair.Key);

                // Example with prefix A: suffixes 1 and 2 give node A with children 1 and 2, while
                // a lone suffix 1 gives one node named A, separator, 1. The same suffix twice
                // still recurses, and the deduplication one level down leaves A with a single
                // child.
                if (pair.Value.Count > 1)
                {
                    tmp.Items.AddRange(ParseToList(pair.Value));
                }
                else if (pair.Value.Count == 1)
                {
                    tmp.Name += CSizeItem.SEPARATOR + pair.Value[0];
                }
                result.Add(tmp);
            }

            // Leaves and groups are added separately, so the final threadAbortSafeSort sets the
            // displayed order.
            result.threadAbortSafeSort();
            return result;
        }

        /// <summary>
        /// Zeichnet WireFrameImage für das entsprechede Item
        /// </summary>
        public void LoadWireFrameImages()
        {
            // A closed branch loads nothing. A leaf loads its own image, and an open branch loads
            // images only for its direct children that are leaves.
            if (!this.IsExpanded && this.Items.Count > 0)
                return;

            if (this.Items.Count == 0)
                CImageManager.Instance.LoadWireFrameImageAsync(m_Model);else{
                IEnumerable<CSizeItem> leaves = this.Items.Where(sivm => sivm.Items.Count == 0)
                                                          .Select(sivm => sivm.m_Model);
                CImageManager.Instance.LoadWireFrameImageAsync(leaves);
            }
        }

        /// <summary>
        /// Wählt das erste Item in der Hierarchie entsprechend aus
        /// </summary>
        public void SelectFirst()
        {
            // Walks down the first child at each level, passing the delegate along, until a leaf
            // is reached. Selecting that leaf triggers the change handler, and through it the
            // product change delegate when the leaf has a product.
            if (this.Items.Count > 0)
            {
                this.Items[0].ProductChangeDelegate = this.m_ProductChangeDelegate;
                this.Items[0].SelectFirst();
            }else
            {
                CImageManager.Instance.LoadWireFrameImageAsync(this.m_Model);
                this.SizeItemIsSelected = true;
            }
        }

        /// <summary>
        /// Deselektiert gewähltes Item
        /// </summary>
        public void DeselectAll()
        {
            // Recurses into children; only leaf nodes have their selection cleared, and a branch's
            // own selection flag is left as it is.
            List<CSizeItemVM> items = this.Items;
            if (items.Count > 0)
            {
                foreach (CSizeItemVM pItem in items)
                {
                    pItem.DeselectAll();
                }
            }
            else if (this.SizeItemIsSelected)
            {
                this.SizeItemIsSelected = false;
            }
        }

        /// <summary>
        /// Event Handler für Item Property change
        /// </summary>
        private void CSizeItemVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires only when the selection becomes true on a node that still has a product and
            // has a delegate set.
            if (e.PropertyName == "SizeItemIsSelected"
            &&  this.SizeItemIsSelected
            &&  this.m_Model.Product != null
            &&  this.ProductChangeDelegate != null)
            {
                this.ProductChangeDelegate(this.m_Model);
                return;
            }

            // Expanding a node loads its wireframe images; collapsing does nothing.
            if (e.PropertyName == "IsExpanded" && this.IsExpanded)
                this.LoadWireFrameImages();
        }

        /// <summary>
        /// Holt die SubItems für die entsprechende Hierarchiestufe.
        /// </summary>
        /// <returns></returns>
        private List<CSizeItem> GetSubItems()
        {
            MagiQpdSrv.CProductSearchItem item = m_Model.Product;
            MagiQpdSrv.CProductSearchItem[] subItems = new MagiQpdSrv.CProductSearchItem[] { };
            MagiQpdSrv.CProductSearch pSearcher = CThreadManager.instance.productSearcherByThread(System.Threading.Thread.CurrentThread);
            pSearcher.getSubNodesOf(ref item, ref subItems);
            CSizeItem pRoot = CSizeItemVM.GetSizeTree(subItems, this.m_Model);
            // When all codes share one top-level prefix, that single group is skipped and its
            // children are returned directly, which avoids a redundant tree level.
            if (pRoot.Items.Count == 1 && pRoot.Items[0].Items.Count > 0)
            {
                return pRoot.Items[0].Items;
            }

            return pRoot.Items;
        }
    }

}
