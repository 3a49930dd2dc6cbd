namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// Takes a number inside the range, the limits included.
    /// </summary>
    public class MinMaxValidationRule
    {
        public MinMaxValidationRule(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }

        public double Max { get; }

        public bool IsValid(double value) => value >= Min && value <= Max;
    }
}
