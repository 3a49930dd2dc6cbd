// Stand-in for the LibXL spreadsheet library (native, not served): a cell's vertical alignment.
namespace libxl
{
    public enum AlignV
    {
        ALIGNV_TOP, ALIGNV_CENTER, ALIGNV_BOTTOM
    }
}
