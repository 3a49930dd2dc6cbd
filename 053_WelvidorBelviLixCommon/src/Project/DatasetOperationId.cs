namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Operations on a document's dataset.
    /// </summary>
    public enum DatasetOperationId
    {
        ManageDataset
    }
}
