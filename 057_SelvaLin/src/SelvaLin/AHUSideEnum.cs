namespace SelvaLin
{
    /// <summary>
    /// Side of the unit box that a connection sits on; Unknow until a side is chosen, None when the stream has no connection.
    /// </summary>
    public enum AHUSideEnum
    {
        Unknow,
        None,
        Left,
        Right,
        Front,
        Back,
        Top,
        Bottom
    }
}
