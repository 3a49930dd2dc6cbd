using System;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// The product browser dialog.
    /// </summary>
    public class CFormDirector : IBrowserDialog
    {
        public event Action settingsUpdated;

        internal CBrowseSettings settings { get; private set; }

        public bool showDialog(CBrowseSettings settings)
        {
            this.settings = settings;
            return false;
        }

        internal void handleProductSelected(IProductItem item) { }

        internal void handleProductSearch(CProductSearchFilter filter) { }
    }
}
