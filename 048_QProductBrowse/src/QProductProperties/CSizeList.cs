using System.Collections.Generic;
using System.Windows.Forms;
using QProductBrowse.Interfaces;

namespace QProductProperties
{
    /// <summary>
    /// The sizes of a family shown in a list box, by code, with the size item behind each line.
    /// </summary>
    internal class CSizeList
    {
        private readonly ListBox listBox;
        private readonly List<IProductListItem> items = new List<IProductListItem>();

        public CSizeList(ListBox listBox)
        {
            this.listBox = listBox;
        }

        public int itemCount => items.Count;

        public IProductListItem selectedItem => listBox.SelectedIndex >= 0 ? items[listBox.SelectedIndex] : null;

        public void addItem(IProductListItem item)
        {
            items.Add(item);
            listBox.Items.Add(item.productItem.code ?? item.productItem.id);
        }

        public void selectAt(int index)
        {
            listBox.SelectedIndex = index;
        }
    }
}
