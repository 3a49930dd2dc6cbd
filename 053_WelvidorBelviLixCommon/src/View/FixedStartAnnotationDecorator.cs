/*
 * Decorator that pins the start of the wrapped annotation to a point fixed at construction and
 * projected onto the sketch plane, so only the end follows the points it is given.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    public class FixedStartAnnotationDecorator : AnnotationDecoratorBase
    {
        private readonly XYZ startPoint;

        public FixedStartAnnotationDecorator(AnnotationBase decorable, XYZ startPt) : base(decorable)
        {
            startPoint = ProjectOnSketchPlane(startPt);
        }

        /// <summary>
        /// The end is p2, or p1 when p2 is null, so Draw(a, null) and Draw(x, a) both draw from the
        /// fixed start to a.
        /// </summary>
        public override void Draw(XYZ p1, XYZ p2)
        {
            var pt2 = p2 ?? p1; 
            Decorable?.Draw(startPoint, pt2);
        }

        public override void Dispose()
        {
            Decorable?.Dispose();
        }
    }
}
