/*
 * Room outline filter for SpaceSelection: any RoomSpace, or rectangles only.
 */
namespace BelviLix.Plugins.Services
{
    public enum SupportedRoomShapes
    {
        RoomSpace,
        RectangleOnly
    }
}
