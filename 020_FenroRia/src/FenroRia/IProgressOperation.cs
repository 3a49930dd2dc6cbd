namespace FenroRia
{
    /// <summary>
    /// The progress display the element creation reports to: one step per created element, and a
    /// cancel request read after each step. The importing command hands its progress window in.
    /// </summary>
    public interface IProgressOperation
    {
        void Increment();

        bool IsAbort();
    }
}
