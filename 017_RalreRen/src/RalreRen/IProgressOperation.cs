namespace RalreRen
{
    /// <summary>
    /// A progress display that ProgressManager forwards to (016's progress forms implement it).
    /// </summary>
    public interface IProgressOperation
    {
        void Start();
        void Increment();
        void Close();
        void AddNewRange(int addMax, double ration);
        void IncrementSoftClash();
        void IncrementHardClash();
        bool IsAbort();
    }
}
