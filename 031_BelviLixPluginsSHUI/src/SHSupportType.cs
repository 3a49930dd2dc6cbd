namespace BelviLix.Plugins.SH.UI
{
    /// <summary>A family condition: the side a clamp holds the MEP from.</summary>
    public enum SHSupportType
    {
        SIDE = 1, TOP = 2
    }
}
