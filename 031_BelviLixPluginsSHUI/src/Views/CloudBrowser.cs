// Own view (the part's windows were not in the first commit): the cloud calculation page of an uploaded model.
using System;
using System.Windows;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// Shows the cloud calculation of an uploaded model (its id and the page's script data); the
    /// page can ask for the calculation book (exportExcel), and hands back the sizes chosen.
    /// </summary>
    public partial class CloudBrowser : Window
    {
        public CloudBrowser(string modelId, string scriptData, Action<string> exportExcel)
        {
            Title = "CloudBrowser";
            ModelId = modelId;
            ScriptData = scriptData;
            ExportExcel = exportExcel;
        }

        public string ModelId { get; }

        public string ScriptData { get; }

        public Action<string> ExportExcel { get; }

        /// <summary>The specifications chosen on the page, as the page sends them; null when none was chosen.</summary>
        public string ModelSelectionData { get; set; }
    }
}
