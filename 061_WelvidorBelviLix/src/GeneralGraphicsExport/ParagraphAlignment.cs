namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    /// <summary>
    /// Horizontal alignment of the lines that MutiTextGraphics lays out.
    /// </summary>
    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}
