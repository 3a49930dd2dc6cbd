// Stand-in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), not served; the workbook work is handed to EPPlus: the program, holding the open workbooks.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }

        public void Quit()
        {
            Workbooks.CloseAll();
        }
    }
}
