// Stand-in for the AutoCAD .NET API (host not available here): an attribute definition of a block: its tag, prompt and default text.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeDefinition : DBText
    {
        private string tag = "";
        private string prompt = "";
        private int fieldLength;
        private bool invisible;

        public string Tag { get => tag; set { Changing(); tag = value; } }
        public string Prompt { get => prompt; set { Changing(); prompt = value; } }
        public int FieldLength { get => fieldLength; set { Changing(); fieldLength = value; } }
        public bool Invisible { get => invisible; set { Changing(); invisible = value; } }
    }
}
