/*
 * Shows a modal product browser and, on OK, records the chosen product with the shared product
 * searcher. showDialog builds the form and runs an unfiltered search once the form is shown.
 * handleProductSearch fills the list from the searcher's results under the active filter and
 * selects the first row. Selecting a row fires SelectedIndexChanged, which calls
 * handleProductSelected to update the geometry view and the tab control. selectedItem is the state
 * these handlers share with the OK path, and m_form is set only while the dialog is open.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BrowserControlLib;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// The product browser dialog: a quick search, the found product families and, for the selected
    /// one, its geometry, properties and diagram. OK keeps the selected product in the searcher's
    /// selection buffer (and sends the selection telemetry).
    /// </summary>
    public class CFormDirector : IBrowserDialog
    {
        /// <summary>
        /// Non-null only from createForm until the end of showDialog; the form property reads it.
        /// </summary>
        private Form m_form;
        private ListView m_list;
        private TextBox m_quickText;
        private CProductView m_productView;
        private CProductTabControl m_presentation;
        private CGeometryViewControl m_geometry;

        public event Action settingsUpdated;

        internal CBrowseSettings settings { get; private set; }

        /// <summary>The dialog while it is open.</summary>
        public Form form => m_form;

        /// <summary>
        /// Set by handleProductSelected and cleared when a search finds nothing; showDialog saves a
        /// selection only when this is non-null.
        /// </summary>
        internal IProductItem selectedItem { get; private set; }

        public bool showDialog(CBrowseSettings settings)
        {
            this.settings = settings;
            using (m_form = createForm())
            {
                // The first search runs once the window is visible; passing null also clears any
                // filter left on the shared manager.
                m_form.Shown += (s, e) => handleProductSearch(null);
                // Double-click and the OK button both close the form with DialogResult.OK, but
                // with nothing selected the result is still false.
                bool ok = m_form.ShowDialog() == DialogResult.OK && selectedItem != null;
                if (ok)
                {
                    var ps = CProductSearchManager.instance.productSearcher;
                    // The item decides which buffer call is made: a product size is saved as a
                    // size and anything else as a family, both by the item's id.
                    if (selectedItem.productItem.isProductSize()) ps.saveSizeToSelectionBuffer(null, selectedItem.productItem.id);
                    else ps.saveFamilyToSelectionBuffer(null, selectedItem.productItem.id);
                    // Telemetry is sent only for a confirmed selection, tagged with the UI culture
                    // name.
                    CQproductBrowser.sendTelemetry(selectedItem.productItem, CultureInfo.CurrentUICulture.Name);
                }
                // The using statement disposes the form object it captured on entry, so clearing
                // the field doesn't stop disposal; it keeps the form property from returning a
                // disposed dialog.
                m_form = null;
                return ok;
            }
        }

        /// <summary>Lists the families that pass the filter (all of the part classes without one).</summary>
        internal void handleProductSearch(CProductSearchFilter filter)
        {
            // getSubNodesOf takes no filter, so the filter goes through the shared manager's
            // activeFilter before the query; null clears it.
            CProductSearchManager.instance.activeFilter = filter;
            var ps = CProductSearchManager.instance.productSearcher;
            var root = new CProductSearchItem();
            var found = new CProductSearchItem[0];
            // A new, empty root and an empty array go in by ref, and the list is built from
            // whatever found holds afterwards.
            ps.getSubNodesOf(ref root, ref found);

            // Repainting is suspended while the list is cleared and refilled.
            m_list.BeginUpdate();
            m_list.Items.Clear();
            foreach (var psi in found)
            {
                // The factory's item must be a ListViewItem that also implements IProductItem,
                // because the selection handler casts list rows back to IProductItem.
                var item = (ListViewItem)CQproductBrowser.prItemFactory.createProductListItem(psi);
                // The sub-items follow the Description and Manufacturer columns; a null value
                // becomes an empty cell.
                item.SubItems.Add(psi.desc ?? string.Empty);
                item.SubItems.Add(psi.manufacturer ?? string.Empty);
                m_list.Items.Add(item);
            }
            m_list.EndUpdate();
            // Selecting the first row fires SelectedIndexChanged and so handleProductSelected;
            // with no rows no event fires, so the selection and the tabs are reset here instead.
            if (m_list.Items.Count > 0) m_list.Items[0].Selected = true;
            else { selectedItem = null; m_presentation.reset(); }
        }

        internal void handleProductSelected(IProductItem item)
        {
            selectedItem = item;
            m_geometry.display(item);
            m_presentation.display(item);
        }

        private Form createForm()
        {
            var form = new Form
            {
                Text = "Product browser",
                Size = new Size(900, 600),
                StartPosition = FormStartPosition.CenterScreen,
                MinimizeBox = false,
            };

            m_quickText = new TextBox { Dock = DockStyle.Fill };
            var search = new Button { Text = "Search", Dock = DockStyle.Right, Width = 90 };
            // An empty box searches with no filter.
            search.Click += (s, e) => handleProductSearch(string.IsNullOrEmpty(m_quickText.Text) ? null : new CProductSearchFilter(m_quickText.Text));
            var top = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(4) };
            top.Controls.Add(m_quickText);
            top.Controls.Add(search);

            m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            m_list.Columns.Add("Code", 140);
            m_list.Columns.Add("Description", 170);
            m_list.Columns.Add("Manufacturer", 100);
            m_list.SelectedIndexChanged += (s, e) =>
            {
                // Only a single selection is acted on; while the selection is empty, as during
                // Items.Clear, selectedItem keeps its previous value.
                if (m_list.SelectedItems.Count == 1) handleProductSelected((IProductItem)m_list.SelectedItems[0]);
            };
            // Setting DialogResult on a modal form closes it, but only once something has been
            // selected.
            m_list.DoubleClick += (s, e) => { if (selectedItem != null) form.DialogResult = DialogResult.OK; };

            m_productView = new CProductView { Dock = DockStyle.Fill };
            // The tab control and the geometry control both drive parts of the same CProductView.
            m_presentation = new CProductTabControl(m_productView);
            m_geometry = new CGeometryViewControl(m_productView.geometryControl);

            var split = new SplitContainer { Dock = DockStyle.Fill };
            // The container's Width is final only after the form is laid out, so the splitter is
            // centred at Shown; for example, an 880-pixel split puts it at 440.
            form.Shown += (s, e) => split.SplitterDistance = split.Width / 2;
            split.Panel1.Controls.Add(m_list);
            split.Panel2.Controls.Add(m_productView);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 90 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 90 };
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            bottom.Controls.Add(cancel);
            bottom.Controls.Add(ok);

            // WinForms docks the last-added controls first, so the bottom and top bars take their
            // edges before the split's Fill takes the rest.
            form.Controls.Add(split);
            form.Controls.Add(top);
            form.Controls.Add(bottom);
            // Enter presses OK and Escape presses Cancel.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form;
        }
    }
}
