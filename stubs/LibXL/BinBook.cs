// Stand-in for the LibXL spreadsheet library (native, not served): an .xls workbook, handed on to NPOI's HSSF.
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace libxl
{
    public class BinBook : Book
    {
        public BinBook() : base(new HSSFWorkbook())
        {
        }

        protected override IWorkbook Open(Stream stream)
        {
            return new HSSFWorkbook(stream);
        }
    }
}
