namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// One attribute of a product written to the project's dataset: its id and name, its value
    /// (as text) and the value's type.
    /// </summary>
    public class CRevDatasetAttributeItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public string attributeValueString { get; set; }
        public AttributeDataTypeEnum dataType { get; set; }
    }
}
