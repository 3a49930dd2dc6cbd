// Stand-in for the AutoCAD .NET API (host not available here): the value of an attribute on a block reference.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeReference : DBText
    {
        private string tag = "";
        private int fieldLength;

        public string Tag { get => tag; set { Changing(); tag = value; } }
        public int FieldLength { get => fieldLength; set { Changing(); fieldLength = value; } }

        /// <summary>Takes the definition's tag, text and look, placed by the block's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            SetPropertiesFrom(definition);
            Tag = definition.Tag;
            TextString = definition.TextString;
            Height = definition.Height;
            HorizontalMode = definition.HorizontalMode;
            VerticalMode = definition.VerticalMode;
            FieldLength = definition.FieldLength;
            Position = definition.Position.TransformBy(blockTransform);
            AlignmentPoint = definition.AlignmentPoint.TransformBy(blockTransform);
        }
    }
}
