namespace CalleRia
{
    /// <summary>
    /// How a connected group is moved: up and down, along a line, with its inline parts, or as a wall symbol.
    /// </summary>
    public enum OffsetOperationMode
    {
        VerticalMode,
        LineMode,
        InlineParts,
        WallSymbolic
    }
}
