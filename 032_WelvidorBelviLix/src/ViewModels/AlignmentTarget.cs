/*
 * Vertical alignment targets with single-bit values 1, 2 and 4; every uppercase alias shares one
 * of these values, so alias and target compare equal.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum AlignmentTarget
    {
        AlignmentTop = 1,
        AlignmentCenter = 2,
        AlignmentBottom = 4,
        // The names the offset tools read.
        TOP_ALIGNMENT = AlignmentTop,
        CENTER_ALIGNMENT = AlignmentCenter,
        BOTTOM_ALIGNMENT = AlignmentBottom,
        ALIGN_TOP = AlignmentTop,
        ALIGN_MIDDLE = AlignmentCenter,
        ALIGN_BOTTOM = AlignmentBottom
    };
}
