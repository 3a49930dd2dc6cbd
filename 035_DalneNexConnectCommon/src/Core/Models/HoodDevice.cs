namespace DalneNex.Connect.Common.Models
{
    /// <summary>
    /// One extract or supply module of a kitchen hood, placed as its own instance.
    /// </summary>
    public class HoodDevice
    {
        public HoodDeviceType DeviceType { get; set; }

        /// <summary>Airflow in l/s.</summary>
        public double Airflow { get; set; }

        /// <summary>Airflow of the module in the flow-balance calculation, l/s.</summary>
        public double SpecificFlowBalanceCalc { get; set; }

        /// <summary>Position across the hood, mm.</summary>
        public double YPos { get; set; }

        /// <summary>Unique id of the placed instance.</summary>
        public string UniqueInstanceId { get; set; }

        /// <summary>The family type the platform placed the module with.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public object FamilySymbol { get; set; }
    }
}
