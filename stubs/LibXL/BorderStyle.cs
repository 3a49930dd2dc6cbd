// Stand-in for the LibXL spreadsheet library (native, not served): a cell border's line.
namespace libxl
{
    public enum BorderStyle
    {
        BORDERSTYLE_NONE, BORDERSTYLE_THIN, BORDERSTYLE_MEDIUM
    }
}
