// Stand-in for the LibXL spreadsheet library (native, not served): a cell format, handed on to an NPOI cell style.
using System;
using NPOI.SS.UserModel;

namespace libxl
{
    public class Format
    {
        internal ICellStyle style;

        internal IWorkbook workbook;

        internal Format(ICellStyle style, IWorkbook workbook = null)
        {
            this.style = style;
            this.workbook = workbook;
        }

        public Font font
        {
            get { return workbook == null ? null : new Font(style.GetFont(workbook)); }
            set { style.SetFont(value.font); }
        }

        public AlignH alignH
        {
            get { return (AlignH)(int)style.Alignment; }
            set { style.Alignment = (HorizontalAlignment)(int)value; }
        }

        // NPOI counts top, center, bottom from 0, as AlignV does.
        public AlignV alignV
        {
            get { return (AlignV)(int)style.VerticalAlignment; }
            set { style.VerticalAlignment = (VerticalAlignment)(int)value; }
        }

        public BorderStyle borderTop { get { return Border(style.BorderTop); } set { style.BorderTop = Border(value); } }

        public BorderStyle borderBottom { get { return Border(style.BorderBottom); } set { style.BorderBottom = Border(value); } }

        public BorderStyle borderLeft { get { return Border(style.BorderLeft); } set { style.BorderLeft = Border(value); } }

        public BorderStyle borderRight { get { return Border(style.BorderRight); } set { style.BorderRight = Border(value); } }

        public void setBorder(BorderStyle border)
        {
            borderTop = borderBottom = borderLeft = borderRight = border;
        }

        public void setBorderColor(Color color)
        {
            style.TopBorderColor = style.BottomBorderColor = style.LeftBorderColor = style.RightBorderColor = (short)color;
        }

        /// <summary>
        /// Only thin and medium borders are carried over: every other LibXL border style, such as
        /// thick, dashed or double, becomes none here and reads back as none, where LibXL keeps the
        /// style that was set.
        /// </summary>
        private static NPOI.SS.UserModel.BorderStyle Border(BorderStyle border)
        {
            return border == BorderStyle.BORDERSTYLE_THIN ? NPOI.SS.UserModel.BorderStyle.Thin
                : border == BorderStyle.BORDERSTYLE_MEDIUM ? NPOI.SS.UserModel.BorderStyle.Medium : NPOI.SS.UserModel.BorderStyle.None;
        }

        private static BorderStyle Border(NPOI.SS.UserModel.BorderStyle border)
        {
            return border == NPOI.SS.UserModel.BorderStyle.Thin ? BorderStyle.BORDERSTYLE_THIN
                : border == NPOI.SS.UserModel.BorderStyle.Medium ? BorderStyle.BORDERSTYLE_MEDIUM : BorderStyle.BORDERSTYLE_NONE;
        }

        // Tells the formats of one book apart.
        public IntPtr handle
        {
            get { return new IntPtr(style.Index); }
        }
    }
}
