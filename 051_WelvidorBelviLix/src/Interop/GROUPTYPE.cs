// BelviLix element and calculation layer (Welvidor.BelviLix): the kinds of device groups, the id a group keeps as its Type.
namespace Welvidor.BelviLix
{
    /// <summary>
    /// A domestic water device group's kind: the building use whose units (apartments, rooms,
    /// persons...) the group's unit count counts; 0 when none is chosen. VAV zones are groups too.
    /// </summary>
    public enum GROUPTYPE
    {
        TYPE_NONE = 0,
        TYPE_RESIDENTIAL_APARTMENT = 101,
        TYPE_HOTEL_ROOM = 201,
        TYPE_OFFICE_PERSON = 301,
        TYPE_SCHOOL_PUPIL = 401,
        TYPE_HOSPITAL_BED = 501,
        TYPE_VAVZONE = 900,
    }
}
