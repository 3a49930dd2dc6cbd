namespace BelviLix.Plugins.Models.Spaces
{
    public enum SupportedRoomShapes
    {
    }
}
