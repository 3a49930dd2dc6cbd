/*
 * Annotation that draws one solid or dashed line element between two points in a Revit view and
 * deletes the last created element on Dispose.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    using Element = Autodesk.Revit.DB.Element;

    public class LineAnnotation : AnnotationBase
    {
        private ElementId lineId;
        private readonly AnnotationComponentShape lineShape;

        public LineAnnotation(Autodesk.Revit.DB.View v, AnnotationComponentShape shape) : base(v)
        {
            if ((shape != AnnotationComponentShape.Line) && (shape != AnnotationComponentShape.LineDashed))
            {
                throw new System.ArgumentException("Must be either Line or LineDashed", nameof(shape));
            }

            lineShape = shape;
        }

        public override void Draw(XYZ pos1, XYZ pos2)
        {
            // A null pos1 gives a distance of 0, so the short-line check below returns without
            // drawing.
            double dist = pos1?.DistanceTo(pos2) ?? 0;

            // revit drawn lines must not be too short
            if (dist < View.Document.Application.ShortCurveTolerance)
            {
                return;
            }

            Element ae = ComponentCreator.CreateComponent(View, lineShape, new AnnotationComponentPoints(pos1, pos2));
            // Only the id of the most recently created element is kept; it is null when creation
            // returned null.
            lineId = ae?.Id;

            View.Document.Regenerate();
        }

        /// <summary>
        /// Nothing is deleted when no line was ever drawn, because lineId is then still null.
        /// </summary>
        public override void Dispose()
        {
            if ((lineId != null) &&
                DocumentValidation.CanDeleteElement(View.Document, lineId))
            {
                View.Document.Delete(lineId);
            }
        }
    }
}
