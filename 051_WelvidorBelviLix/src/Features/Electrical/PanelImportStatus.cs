namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// What importing a panel of an electrical network found (the role of its row in the report).
    /// </summary>
    public enum PanelImportStatus
    {
        NoChange,
        HasChanges,
        HasChangesWithErrors,
        ErrorOnly,
        NotExists
    }
}
