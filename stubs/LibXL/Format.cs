// Stand-in for the LibXL spreadsheet library (native, not served): a cell format, handed on to an NPOI cell style.
using System;
using NPOI.SS.UserModel;

namespace libxl
{
    public class Format
    {
        internal ICellStyle style;

        internal Format(ICellStyle style)
        {
            this.style = style;
        }

        // Tells the formats of one book apart.
        public IntPtr handle
        {
            get { return new IntPtr(style.Index); }
        }
    }
}
