// Stand-in for the AutoCAD .NET API (host not available here): a single line of text.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBText : Entity
    {
        private Point3d position;
        private Point3d alignmentPoint;
        private string textString = "";
        private double height = 2.5;
        private double rotation;
        private TextHorizontalMode horizontalMode;
        private TextVerticalMode verticalMode;

        public Point3d Position { get => position; set { Changing(); position = value; } }
        /// <summary>
        /// Internal here, though AutoCAD exposes AlignmentPoint publicly.
        /// </summary>
        internal Point3d AlignmentPoint { get => alignmentPoint; set { Changing(); alignmentPoint = value; } }
        public string TextString { get => textString; set { Changing(); textString = value ?? ""; } }
        public double Height { get => height; set { Changing(); height = value; } }
        public double Rotation { get => rotation; set { Changing(); rotation = value; } }
        public TextHorizontalMode HorizontalMode { get => horizontalMode; set { Changing(); horizontalMode = value; } }
        public TextVerticalMode VerticalMode { get => verticalMode; set { Changing(); verticalMode = value; } }

        /// <summary>
        /// Text of other than left/base justification is anchored at its alignment point: the
        /// position is worked out from it and the text width (characters of Height x 0.8).
        /// </summary>
        public void AdjustAlignment(Database database)
        {
            Changing();
            if (horizontalMode == TextHorizontalMode.TextLeft && verticalMode == TextVerticalMode.TextBase)
            {
                alignmentPoint = position;
                return;
            }
            // The database argument goes unread, where AutoCAD takes the text style from it, and
            // the Align, Fit and Mid modes all fall to the centred case.
            double width = textString.Length * height * 0.8;
            double dx = horizontalMode == TextHorizontalMode.TextRight ? -width
                : horizontalMode == TextHorizontalMode.TextLeft ? 0 : -width / 2;
            double dy = verticalMode == TextVerticalMode.TextTop ? -height
                : verticalMode == TextVerticalMode.TextVerticalMid ? -height / 2 : 0;
            position = alignmentPoint + new Vector3d(dx, dy, 0).TransformBy(Matrix3d.Rotation(rotation, Vector3d.ZAxis, Point3d.Origin));
        }

        public override void TransformBy(Matrix3d transform)
        {
            Changing();
            position = position.TransformBy(transform);
            alignmentPoint = alignmentPoint.TransformBy(transform);
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                var box = new Extents3d(position, position);
                box.AddPoint(position + new Vector3d(textString.Length * height * 0.8, height, 0).TransformBy(Matrix3d.Rotation(rotation, Vector3d.ZAxis, Point3d.Origin)));
                return box;
            }
        }
    }
}
