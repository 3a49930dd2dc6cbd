/*
 * Search filter that pairs an optional attribute ID, a comparison operator and a typed value, all
 * fixed by the constructor because the setters are private.
 */
namespace RenriRix.Utils.QPD.Data
{
    public class AttributeSearchFilter<T>
    {
        private string _CompareOperator = string.Empty;

        public AttributeSearchFilter(short? attrId = null, string compareOperator = null, T value = default(T))
        {
            this.AttributeID = attrId;
            this.CompareOperator = compareOperator;
            this.Value = value;
        }

        public short? AttributeID { get; private set; }

        public string CompareOperator
        {
            get { return _CompareOperator; }
            // A null operator is stored as empty, so CompareOperator never returns null.
            private set { _CompareOperator = value ?? string.Empty; }
        }

        public T Value { get; private set; }
    }
}
