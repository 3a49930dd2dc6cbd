namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Shapes that annotation components are drawn with.
    /// </summary>
    public enum AnnotationComponentShape
    {
        Line,
        LineDashed,
        Arc
    }
}
