namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// The group of a dataset storage element of a document; each group has one storage element.
    /// </summary>
    public enum DataGroup
    {
        UnInitialized = 0,
        Dataset = 1
    }
}
