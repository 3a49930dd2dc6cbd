// Stand-in for the LibXL spreadsheet library (native, not served): a cell's horizontal alignment.
namespace libxl
{
    public enum AlignH
    {
        ALIGNH_GENERAL, ALIGNH_LEFT, ALIGNH_CENTER, ALIGNH_RIGHT
    }
}
