using System;

namespace BelviLix.Plugins.Common
{
    /// <summary>Physics the plug-ins share.</summary>
    public static class Calculations
    {
        /// <summary>
        /// Flow (l/s) of a heating or cooling system that carries the power (W) with the temperature
        /// difference of its supply and return (°C), for a fluid of the density (kg/m3) and specific
        /// heat capacity (J/(kg K)); 0 when any of them is 0.
        /// </summary>
        public static double CalculateFlowForHeatingOrCoolingSystem(double power, double fluidDensity, double supplyTemperature, double returnTemperature, double specificHeatCapacity)
        {
            var difference = Math.Abs(supplyTemperature - returnTemperature);
            if (power == 0 || fluidDensity == 0 || difference == 0 || specificHeatCapacity == 0)
                return 0;
            return Math.Abs(power) / (fluidDensity * specificHeatCapacity * difference) * 1000;
        }
    }
}
