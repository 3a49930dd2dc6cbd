/*
 * Declares InsertMode, the mode parameter type of CommandInsert and CommandInsertFanCoil.
 */
namespace BelviLix.Plugins.Models
{
    public enum InsertMode
    {
    }
}
