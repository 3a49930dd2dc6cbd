namespace FlexNet
{
    /// <summary>
    /// The native licensing library's boolean results: FALSE is 0, TRUE is 1.
    /// </summary>
    public enum BoolToInteger : uint
    {
        FALSE = 0,
        TRUE = 1
    }
}
