namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// Which face of two segments of different heights is kept in line.
    /// </summary>
    public enum VerticalAlignment
    {
        VerticalTop,
        VerticalMiddle,
        VerticalBottom
    }
}
