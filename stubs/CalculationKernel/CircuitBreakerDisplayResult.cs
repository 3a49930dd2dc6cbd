// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;

    public class CircuitBreakerDisplayResult : DisplayResult
    {
        public CircuitBreakerDisplayResult() : base("ES.DPS.CB") { }
        public StringElectricalProperty StandardTypeOf { get; } = new StringElectricalProperty("ES.DPS.CB.StandardTypeOf");
        public StringElectricalProperty RangeName { get; } = new StringElectricalProperty("ES.DPS.CB.RangeName");
        public StringElectricalProperty BreakerDescription { get; } = new StringElectricalProperty("ES.DPS.CB.BreakerDescription");
        public DoubleElectricalProperty Rating { get; } = new DoubleElectricalProperty("ES.DPS.CB.BreakerRating");
        public DoubleElectricalProperty BreakingCapacity { get; } = new DoubleElectricalProperty("ES.DPS.CB.BreakingCapacity");
        public StringElectricalProperty ProtectionDescription { get; } = new StringElectricalProperty("ES.DPS.CB.ProtectionDescription");
        public DoubleElectricalProperty ProtectionRating { get; } = new DoubleElectricalProperty("ES.DPS.CB.ProtectionRating");
        /// <summary>Trip settings: long time (ILr, TLr), short time (ICr, TCr), instantaneous (Ii, Ti).</summary>
        public DoubleElectricalProperty ILr { get; } = new DoubleElectricalProperty("ES.DPS.CB.ILr");
        public DoubleElectricalProperty TLr { get; } = new DoubleElectricalProperty("ES.DPS.CB.TLr");
        public DoubleElectricalProperty ICr { get; } = new DoubleElectricalProperty("ES.DPS.CB.ICr");
        public DoubleElectricalProperty TCr { get; } = new DoubleElectricalProperty("ES.DPS.CB.TCr");
        public DoubleElectricalProperty Ii { get; } = new DoubleElectricalProperty("ES.DPS.CB.Ii");
        public DoubleElectricalProperty Ti { get; } = new DoubleElectricalProperty("ES.DPS.CB.Ti");
    }
}
