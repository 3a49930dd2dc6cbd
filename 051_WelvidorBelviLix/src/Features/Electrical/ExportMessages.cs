namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// Text ids of the electrical network export's result messages.
    /// </summary>
    public enum ExportMessages
    {
        ExportSuccess = 79101,
        NoValidProjectPanels,
        SaveFileFailed
    }
}
