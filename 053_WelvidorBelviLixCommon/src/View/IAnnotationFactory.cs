namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Makes annotations of a kind for a view; the options name what to make ("shape", ...).
    /// </summary>
    public interface IAnnotationFactory
    {
        T CreateAnnotation<T>(Autodesk.Revit.DB.View v, dynamic options) where T : AnnotationBase;
    }
}
