namespace c
{
    /// <summary>
    /// Marks this module: Module1.kh resolves method tokens against the module that holds it.
    /// </summary>
    internal sealed class ThisModule
    {
    }
}
