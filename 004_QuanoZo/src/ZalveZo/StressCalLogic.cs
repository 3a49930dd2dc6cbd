namespace ZalveZo
{
    /// <summary>
    /// Holds no state or behavior here.
    /// </summary>
    public class StressCalLogic
    {
        public StressCalLogic()
        {
        }
    }
}
