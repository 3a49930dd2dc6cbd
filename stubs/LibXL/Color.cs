// Stand-in for the LibXL spreadsheet library (native, not served): a colour (the spreadsheet's indexed colours).
namespace libxl
{
    public enum Color
    {
        COLOR_BLACK = 8, COLOR_WHITE = 9
    }
}
