namespace BelviLix.Plugins.SH.UI
{
    /// <summary>Where the supports of a report, numbering or export are taken from.</summary>
    public enum RangeEnum
    {
        SelectObjects = 0, CurrentView, SelectedObjects, SelectProjects, SelectLevels
    }
}
