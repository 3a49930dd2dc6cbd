namespace Welvidor
{
    /// <summary>
    /// Comparisons of lengths and areas within the geometry tolerance, so that values equal up to rounding compare equal.
    /// </summary>
    public static class Geometry
    {
        public const double Tolerance = 1e-9;

        public static bool LessThan(double a, double b) => a < b - Tolerance;

        public static bool Greaterthan_Or_Equal(double a, double b) => a > b - Tolerance;
    }
}
