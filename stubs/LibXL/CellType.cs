// Stand-in for the LibXL spreadsheet library (native, not served): what a cell holds.
namespace libxl
{
    public enum CellType
    {
        Empty,
        Number,
        String,
        Boolean,
        Blank,
        Error,
        CELLTYPE_EMPTY = Empty
    }
}
