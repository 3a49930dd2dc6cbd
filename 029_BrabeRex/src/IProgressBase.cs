namespace BrabeRex
{
    /// <summary>
    /// Progress callback of a long job, such as the calculation report export: one step per item done.
    /// </summary>
    public interface IProgressBase
    {
        void Increment();
    }
}
