/*
 * Lists the room-picking modes; EditRoom uses Integrated by default.
 */
namespace BelviLix.Plugins.Models.Spaces
{
    public enum RoomSelectionType
    {
        Integrated,
        RoomSelection,
        RoomSelectionCommand,
        AreaSelection,
        PolygonArea
    }
}
