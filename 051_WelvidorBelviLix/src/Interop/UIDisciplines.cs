// BelviLix element and calculation layer (Welvidor.BelviLix): the disciplines whose user interface a command opens, written from its callers.
namespace Welvidor.BelviLix
{
    public enum UIDisciplines
    {
        ui_general,
        DISCIPLINE_HVAC,
        isElectrical,
    }
}
