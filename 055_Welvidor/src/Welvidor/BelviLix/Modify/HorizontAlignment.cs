namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// Which side of two segments of different widths is kept in line.
    /// </summary>
    public enum HorizontAlignment
    {
        HorizontLeft,
        HorizontMiddle,
        HorizontRight
    }
}
