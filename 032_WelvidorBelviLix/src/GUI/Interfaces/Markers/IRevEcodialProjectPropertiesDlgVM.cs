namespace Welvidor.BelviLix.GUI.Interfaces.Markers
{
    /// <summary>
    /// Marks a view model that CRevUI.SelectDialogContent shows in its modal dialog control.
    /// </summary>
    public interface IRevEcodialProjectPropertiesDlgVM
    {
    }
}
