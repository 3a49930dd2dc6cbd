namespace SytaRa
{
    /// <summary>Sort direction of the BOM comparers: Up puts larger values first.</summary>
    public enum SortOP { Down, Up }

    /// <summary>Kind of a BOM row.</summary>
    public enum BomRowType { Part, SH, Sum }
}
