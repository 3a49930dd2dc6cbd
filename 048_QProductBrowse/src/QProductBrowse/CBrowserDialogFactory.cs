namespace QProductBrowse
{
    /// <summary>
    /// The one place that picks the dialog implementation. show uses it for every session that is
    /// not DalneNex.
    /// </summary>
    class CBrowserDialogFactory
    {
        public static Interfaces.IBrowserDialog createBrowserDialog()
        {
            return new QProductBrowserForm.CFormDirector();
        }
    }
}
