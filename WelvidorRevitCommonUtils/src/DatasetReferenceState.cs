namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// What a document's dataset reference points to: nothing, a file (present or not), or a
    /// dataset in the product data service (linked or not, found or not).
    /// </summary>
    public enum DatasetReferenceState
    {
        Empty,
        Disconnected,
        File,
        FileNotExists,
        ES,
        ESLinked,
        ReferenceNotFound
    }
}
