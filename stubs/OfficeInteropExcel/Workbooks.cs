// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: the open workbooks.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly List<Workbook> open = new List<Workbook>();

        /// <summary>
        /// This stub ignores every argument but Filename, unlike Excel, which honours ReadOnly,
        /// Password and the rest.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var workbook = new Workbook(Filename);
            open.Add(workbook);
            return workbook;
        }

        internal void CloseAll()
        {
            foreach (Workbook workbook in open)
            {
                workbook.Close();
            }
            open.Clear();
        }
    }
}
