namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The shape tabs of the insulation thickness table (their order).</summary>
    public enum SH_ENUM_SHAPE
    {
        SH_CIRCLE, SH_RECTANGLE
    }
}
