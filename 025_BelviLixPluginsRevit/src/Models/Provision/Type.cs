namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>Orientation of a provision.</summary>
    public enum Type
    {
        Horizontal,
        Vertical
    }
}
