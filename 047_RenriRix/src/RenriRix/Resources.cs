/*
 * Returns the controller's fixed English interface texts. Each property is expression-bodied and
 * hands back a constant literal, so no culture or resource lookup takes place. There are three
 * families of cancellation messages, for the download and for the insert: cancelled in general,
 * before the run started and during it.
 */
namespace RenriRix
{
    /// <summary>
    /// The user interface texts of the controller.
    /// </summary>
    internal static class Resources
    {
        public static string BrowserReload => "Reload";
        public static string DownloadsTitle => "Downloads";
        /// <summary>
        /// The general message; the Before and During variants below tell when the cancellation
        /// hit.
        /// </summary>
        public static string InfoDownloadCancelled => "Download cancelled.";
        public static string InfoDownloadCancelledBefore => "Download cancelled before it started.";
        public static string InfoDownloadCancelledDuring => "Download cancelled while running.";
        public static string InfoInsertCancelled => "Insert cancelled.";
        public static string InfoInsertCancelledBefore => "Insert cancelled before it started.";
        public static string InfoInsertCancelledDuring => "Insert cancelled while running.";
        public static string LabelAbort => "Abort";
        public static string LabelDone => "Done";
        /// <summary>
        /// These labels end in a colon, so callers append the value after them.
        /// </summary>
        public static string LabelDownloaded => "Downloaded:";
        public static string LabelInserted => "Inserted:";
        public static string LabelProductsFailedOrCancelled => "Products failed or cancelled:";
        public static string LabelProductsInserted => "Products inserted:";
        public static string LabelRemainingTimeEstimate => "Remaining time:";
        public static string LabelTotal => "Total:";
        public static string WindowAbout => "About";
        public static string WindowBack => "Back";
        public static string WindowHelp => "Help";
        /// <summary>
        /// Hide buttons and Show buttons form a pair for one toggle.
        /// </summary>
        public static string WindowHideButtons => "Hide buttons";
        public static string WindowSettings => "Settings";
        public static string WindowShowButtons => "Show buttons";
    }
}
