using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace BelviLix.Plugins.BrowserControls
{
    /// <summary>
    /// A list of products shown as pictures. Selecting an item calls ProductChangeDelegate, so the
    /// dialog reloads the selected product.
    /// </summary>
    public class CPicProductListVM : CBaseViewModel
    {
        private List<CListItemVM> m_items = new List<CListItemVM>();
        private CListItemVM m_selected;

        public Action ProductChangeDelegate { get; set; }

        /// <summary>The manufacturer whose pictures the previews show.</summary>
        public string ManufacturerCode { get; set; }

        public List<CListItemVM> Items
        {
            get { return m_items; }
            set { m_items = value ?? new List<CListItemVM>(); OnPropertyChanged("Items"); }
        }

        public CListItemVM SelectedListItem
        {
            get { return m_selected; }
            set
            {
                if (m_selected == value)
                    return;
                m_selected = value;
                OnPropertyChanged("SelectedListItem");
                if (value != null)
                    ProductChangeDelegate?.Invoke();
            }
        }

        public void addItem(SHFamily model)
        {
            m_items.Add(new CListItemVM(model));
        }

        /// <summary>Selects the item of the model without calling ProductChangeDelegate.</summary>
        public void setSelected(SHFamily model)
        {
            m_selected = m_items.FirstOrDefault(i => Equals(i.Model, model));
            OnPropertyChanged("SelectedListItem");
        }

        /// <summary>Tells the view to redraw the items' pictures.</summary>
        public void generatePreviews()
        {
            OnPropertyChanged("Items");
        }
    }
}
