// Stand-in for the LibXL spreadsheet library (native, not served): a cell font, handed on to an NPOI font.
using NPOI.SS.UserModel;

namespace libxl
{
    public class Font
    {
        internal IFont font;

        internal Font(IFont font)
        {
            this.font = font;
        }

        public string name
        {
            get { return font.FontName; }
            set { font.FontName = value; }
        }

        // The height in points.
        public int size
        {
            get { return (int)font.FontHeightInPoints; }
            set { font.FontHeightInPoints = value; }
        }

        public bool bold
        {
            get { return font.IsBold; }
            set { font.IsBold = value; }
        }
    }
}
