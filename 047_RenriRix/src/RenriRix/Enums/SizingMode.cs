namespace RenriRix.Enums
{
    /// <summary>
    /// How a QPD product's sizes are defined (the value of its sizing mode attribute).
    /// </summary>
    public enum SizingMode : short
    {
        None = 0,
        Standard = 1,
        CommonStock = 2,
        SizeSelection = 3,
        NonStandardProduction = 4,
        FamilyInsert = 5,
        Rectangle = 6,
        Circular = 7,
        FreeForm = 8,
    }
}
