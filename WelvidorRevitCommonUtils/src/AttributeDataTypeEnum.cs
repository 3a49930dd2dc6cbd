namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The type of a dataset attribute's value.
    /// </summary>
    public enum AttributeDataTypeEnum
    {
        DataTypeString,
        DataTypeInteger,
        DataTypeDouble
    }
}
