/*
 * Backs the product list view: it owns the CListItemVM rows, tracks the selected row and forwards
 * product choices from rows to CFormDirector.handleProductSelected. Rows are added one at a time
 * through addItem, and generatePreviews hands the whole list to CImageManager for background image
 * loading. Selecting by index or id sets both SelectedListItem and the row's ListItemIsSelected,
 * which starts that row's own selection handling.
 */
using BrowserControlLib.WPF.ViewModels;
using QProductBrowse.Interfaces;
using System.Collections.Generic;

namespace QProductBrowse.QProductBrowserForm
{
    /* Implements IProductListControl and is given to the WPF view
     * Handles logic for the controls related to the list itself.
     */
    internal class CPicProductListVM: CBaseViewModel, IProductListControl
    {
        private CListItemVM m_SelectedItem;
        private int m_SelectedIndex;
        private List<CListItemVM> m_Items = new List<CListItemVM>();
        private CFormDirector m_FormDirector;
        internal CPicProductListVM(CFormDirector pFormDirector)
        {
            this.m_FormDirector = pFormDirector;
        }
        public int SelectedIndex
        {
            get => m_SelectedIndex;
            set
            {
                m_SelectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }
        public List<CListItemVM> Items
        {
            get => m_Items;
            set
            {
                m_Items = value;
                OnPropertyChanged("Items");
            }
        }

        public object SelectedListItem
        {
            get => m_SelectedItem;
            set
            {
                // Only a different value is stored and announced; a value that is not a
                // CListItemVM is stored as null.
                if ( m_SelectedItem == null || m_SelectedItem != value )
                    m_SelectedItem = value as CListItemVM;
                else
                    return;
                OnPropertyChanged("SelectedListItem");
            }
        }

        public int itemCount
        {
            get => m_Items.Count;
        }
        /// <summary>
        /// Returns the selected row's model, or null when nothing is selected.
        /// </summary>
        public IProductListItem selectedItem
        {
            get
            {
                if (m_SelectedItem != null)
                    return m_SelectedItem.Model;

                return null;
            }

            set
            {
                setSelected(value);
            }
        }

        /// <summary>
        /// The delegate is assigned before the first row is auto-selected, because selection can
        /// invoke it at once.
        /// </summary>
        public void addItem(IProductListItem pi)
        {
            var model = pi as CProductListItem;
            CListItemVM newItem = new CListItemVM(pi as CProductListItem);
            newItem.ProductChangeDelegate = new DHandleProductChange(ProductChanged);
            m_Items.Add(newItem);

            // Only the first added row is selected automatically, which runs its selection
            // handling and may report it to the form director.
            if (Items.Count == 1)
                newItem.ListItemIsSelected = true;

            OnPropertyChanged(nameof(Items));
        }

        public void generatePreviews()
        {
            CImageManager.Instance.LoadProductImages(m_Items);
        }

        public void ProductChanged(IProductItem pProductItem)
        {
            m_FormDirector.handleProductSelected(pProductItem);
        }

        public void initializeList()
        {
            Items = new List<CListItemVM>();
        }

        /// <summary>
        /// Setting null before the same cleared list makes the view see a change and rebind.
        /// </summary>
        public void reset()
        {
            m_Items.Clear();
            var temp = m_Items;
            Items = null;
            Items = temp;
        }

        public void selectAt(int index)
        {
            // An index at or past the end is ignored.
            if(Items.Count > index )
            {
                SelectedListItem = Items[index];
                (Items[index]).ListItemIsSelected = true;
            }

        }

        // prId is product id
        public void setSelected(string prId)
        {
            // The first row with a matching id wins; with no match the selection is unchanged.
            foreach (CListItemVM li in Items)
            {
                if ((li.Model).productItem.id == prId)
                {
                    SelectedListItem = li;
                    li.ListItemIsSelected = true;
                    return;
                }
            }
        }

        private void setSelected(IProductListItem pPlItem )
        {
            setSelected(pPlItem.productItem.id);
        }

    }
}
