using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Decorator pattern implementation.
    /// </summary>
    public abstract class AnnotationDecoratorBase : AnnotationBase
    {
        /// <summary>
        /// The decorator draws into the same view as the annotation it wraps; a null decorable
        /// leaves the view null.
        /// </summary>
        protected AnnotationDecoratorBase(AnnotationBase decorable) : base(decorable?.View)
        {
            Decorable = decorable;
        }

        /// <summary>
        /// The decorated annotation base.
        /// </summary>
        protected AnnotationBase Decorable { get; private set; }
    }
}
