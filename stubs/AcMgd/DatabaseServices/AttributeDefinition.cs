// Stand-in for the AutoCAD .NET API (host not available here): an attribute definition of a block: its tag and default text.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeDefinition : DBText
    {
        private string tag = "";
        private int fieldLength;

        public string Tag { get => tag; set { Changing(); tag = value; } }
        public int FieldLength { get => fieldLength; set { Changing(); fieldLength = value; } }
    }
}
