namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>Kind of a provision: its orientation, or the family that made it.</summary>
    public enum Type
    {
        Horizontal,
        Vertical,
        BelviLix,
        Generic
    }
}
