// Stand-in for the AutoCAD .NET API (host not available here): a parameter of a dynamic block (for example its visibility state) on one reference.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DynamicBlockReferenceProperty
    {
        private readonly BlockReference owner;

        internal DynamicBlockReferenceProperty(BlockReference owner, string name)
        {
            this.owner = owner;
            PropertyName = name;
        }

        public string PropertyName { get; }

        /// <summary>The reference's own value, else the definition's.</summary>
        public object Value
        {
            get => owner.GetDynamicValue(PropertyName);
            set => owner.SetDynamicValue(PropertyName, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
