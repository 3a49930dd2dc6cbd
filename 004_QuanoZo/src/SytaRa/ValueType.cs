namespace SytaRa
{
    /// <summary>Which kind of value a BOM parameter holds.</summary>
    public enum ValueType { IntType, DoubleType, StringType, BoolType, BinType }
}
