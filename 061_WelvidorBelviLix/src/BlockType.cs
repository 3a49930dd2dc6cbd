namespace Welvidor.BelviLix
{
    /// <summary>
    /// Kind of a layout block of the multi-line text writers: a piece of text, or a hard line break.
    /// </summary>
    internal enum BlockType
    {
        Text,
        EndOfLine
    }
}
