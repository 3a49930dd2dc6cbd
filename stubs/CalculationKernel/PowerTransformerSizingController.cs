// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing
{
    using System;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>Sizes a transformer: the smallest standard rating whose rated current covers the demand.</summary>
    public class PowerTransformerSizingController
    {
        public static readonly double[] StandardRatings = { 100, 160, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150 };

        /// <summary>Rated power, kVA, for a current demand in A at a secondary voltage in V.</summary>
        public double Size(double maxCurrentDemand, double secondaryVoltage)
        {
            var s = Math.Sqrt(3) * secondaryVoltage * maxCurrentDemand / 1000;
            return StandardRatings.Where(r => r >= s).DefaultIfEmpty(StandardRatings.Last()).First();
        }
    }
}
