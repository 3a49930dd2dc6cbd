/*
 * Wraps one CProductListItem as a WPF list row: it starts with a packaged generating-preview
 * image, splits code and description for display, and reacts to its own selection changes.
 * Selecting a product that is a size or has no sub nodes queues its wireframe image and reports it
 * through ProductChangeDelegate. Selecting any other product shows a size tree whose items are
 * fetched asynchronously once through CThreadManager and reused afterwards. CImageManager later
 * replaces ProductImage with a file path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BrowserControlLib.WPF.ViewModels;
using System.Windows;
using System.Windows.Controls;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /* View model for a product list item given to the WPF view
     * */
    internal class CListItemVM : CBaseViewModel
    {
        private string m_ProductImage;
        private CProductListItem m_Model;
        private CSizeItemVM m_SizeTree;
        private bool m_SizeTreeVisible;
        private bool m_IsSelected;
        internal DHandleProductChange ProductChangeDelegate { get; set; }
        /// <summary>
        /// The resource URI uses the module name up to its first dot: a module QProductBrowse.dll
        /// gives /QProductBrowse;component/Resources/generatingPreview.png.
        /// </summary>
        public CListItemVM(CProductListItem pProductListItem)
        {
            m_Model = pProductListItem;

            // Obtain default image
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // Get the name of the main module.
            string name = assembly.ManifestModule.Name;

            // Remove the file extension.
            string assemblyName = name.Substring(0, name.IndexOf('.'));

            // Now reference the resource.
            m_ProductImage = string.Format("/{0};component/Resources/generatingPreview.png", assemblyName);

            // With an empty description the code is shown as the description and Code stays blank;
            // code A1 with no description gives Code "" and Description A1.
            if (pProductListItem.productItem.desc.Length > 0)
            {
                m_Code = pProductListItem.productItem.code;
                m_Description = pProductListItem.productItem.desc;
            }
            else
            {
                m_Code = "";
                m_Description = pProductListItem.productItem.code;
            }

            // The view model listens to its own notifications, so assigning ListItemIsSelected is
            // what drives loading.
            this.PropertyChanged += CListItemVM_PropertyChanged;
        }

        private void CListItemVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ListItemIsSelected raises this on every assignment, even with an unchanged value, so
            // selecting an already selected item repeats the load and the delegate call.
            if (e.PropertyName == "ListItemIsSelected")
            {
                if (m_IsSelected)
                {
                    if (m_Model.productItem.isProductSize() || !m_Model.productItem.hasSubNodes())
                    {
                        CImageManager.Instance.LoadWireFrameImageAsync(m_Model);
                        // ProductChangeDelegate is called without a null check, so it must be
                        // assigned before the item is selected, as CPicProductListVM.addItem does.
                        ProductChangeDelegate(new CProductItem(m_Model.productItem));
                    }
                    else
                    {
                        SizeTreeVisible = true;
                        fetchSubItems();
                    }
                }
                else
                {
                    // Deselecting only hides the size tree; the tree is kept for the next
                    // selection.
                    SizeTreeVisible = false;
                }
            }
        }

        private string m_Code = "";
        public string Code { get => m_Code; }

        private string m_Description = "";
        public string Description { get => m_Description; }
        public string Id
        {
            get => m_Model.productItem.id;

            set
            {
                if (m_Model.productItem.id == value)
                    return;

                m_Model.productItem.id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
        public bool ListItemIsSelected
        {
            get => m_IsSelected;

            set
            {
                m_IsSelected = value;
                OnPropertyChanged(nameof(ListItemIsSelected));
            }
        }  
        public CProductListItem Model => m_Model;
        public string ProductImage
        {
            get => m_ProductImage;
            set
            {
                m_ProductImage = value;
                OnPropertyChanged("ProductImage");
            }
        }

        public CSizeItemVM SizeTree
        {
            get => m_SizeTree;
            set
            {
                m_SizeTree = value;
                // Raises SizeTreeItems rather than SizeTree, so bindings to SizeTreeItems re-read
                // the list.
                OnPropertyChanged("SizeTreeItems");
            }
        }
        public List<CSizeItemVM> SizeTreeItems
        {
            get
            {
                // Returns an empty list while no tree is built, so a binding never receives null.
                if (m_SizeTree == null)
                    return new List<CSizeItemVM>();
                return m_SizeTree.Items;
            }
        }
        public bool SizeTreeVisible {
            get => m_SizeTreeVisible;
            set
            {
                m_SizeTreeVisible = value;
                OnPropertyChanged("SizeTreeVisible");
            }
        }

        /// <summary>
        /// The first call fetches asynchronously with setSubItems as callback; later calls reset
        /// the existing tree to its first item and rebind it.
        /// </summary>
        public void fetchSubItems()
        {
            if (m_SizeTree == null) {
                CThreadManager.instance.fetchListSubItems(m_Model.productItem, setSubItems);
            } else {
                SizeTree.DeselectAll();
                SizeTree.SelectFirst();
                RefreshSizesTree(SizeTree);
            }
        }
        private void setSubItems(MagiQpdSrv.CProductSearchItem[] psItems)
        {
            List<string> itemIds = new List<string>();


            // Hide sizetree when creating new size tree items, smoother process for user
            OnPropertyChanged("SizeTreeVisible");
            // Setting null first makes SizeTreeItems empty while the new tree is built.
            SizeTree = null;

            CSizeItemVM tmpSt = new CSizeItemVM((CSizeItemVM.GetSizeTree(psItems, m_Model)));
            // Binds to the delegate object current at this moment; a later reassignment of
            // ProductChangeDelegate does not reach this tree.
            tmpSt.ProductChangeDelegate = new DHandleProductChange(ProductChangeDelegate.Invoke);
            tmpSt.SelectFirst();
            tmpSt.LoadWireFrameImages();


            SizeTree = tmpSt;
        }
        /// <summary>
        /// Assigning null and then the same tree raises SizeTreeItems twice, making the view
        /// rebuild the list although the instance is unchanged.
        /// </summary>
        public void RefreshSizesTree(CSizeItemVM pSender)
        {
            CSizeItemVM tmpSt = SizeTree;
            SizeTree = null;
            SizeTree = tmpSt;
        }




    }
}
