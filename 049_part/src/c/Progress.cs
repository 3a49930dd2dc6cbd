namespace c
{
    /// <summary>
    /// The C++/CLI runtime's stage of a module start-up step (the decompiler names its namespace c).
    /// </summary>
    internal enum Progress
    {
        NotStarted,
        Started,
        Finished
    }
}
