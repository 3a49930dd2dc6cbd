/*
 * Maps a value-type text id, such as an enum value, to UI text.
 */
namespace Welvidor.BelviLix.GUI.Interfaces
{
    public interface IRevTextLocalization<in T> where T : struct
    {
        string GetUiText(T txtId);
    }
}
