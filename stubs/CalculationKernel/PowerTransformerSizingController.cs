// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing
{
    using System;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>
    /// Sizes a transformer: the smallest standard rating whose rated current at the secondary voltage covers the demand.
    /// A locked rating is kept and only checked. Short-circuit voltage 4 % up to 630 kVA and 6 % above; load losses about 1 % of Sr.
    /// </summary>
    public class PowerTransformerSizingController
    {
        public static readonly double[] StandardRatings = { 100, 160, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150 };

        public TransformerSolution TransformerSolution { get; private set; }

        public PowerTransformerSizingResult Sizing(PowerTransformer transformer, double maxCurrentDemand)
        {
            var needed = Math.Sqrt(3) * transformer.Vr.Value * maxCurrentDemand / 1000;
            var sr = transformer.Sr.IsLocked ? transformer.Sr.Value : StandardRatings.Where(r => r >= needed).DefaultIfEmpty(StandardRatings.Last()).First();
            TransformerSolution = new TransformerSolution
            {
                Sr = sr, UkrT = sr <= 630 ? 4 : 6, PkrT = Math.Round(sr * (transformer.LossesType.Value == "Reduced" ? 0.008 : 0.011), 2),
                Qtr0 = Math.Round(sr * 0.02, 2), Range = transformer.Insulation.Value == "Dry" ? "DryRange" : "OilRange", Uit0 = 0,
                UrOutputNoLoad = transformer.Vr.Value * 1.025, LossesType = transformer.LossesType.Value,
                ConnectionInputSolution = transformer.ConnectionInput.Value, ConnectionOutputSolution = transformer.ConnectionOutput.Value, VrInput = transformer.VrInput.Value,
            };
            if (sr < needed) return PowerTransformerSizingResult.UnderSizing;
            return StandardRatings.Any(r => r >= needed && r < sr) ? PowerTransformerSizingResult.OverSizing : PowerTransformerSizingResult.Success;
        }
    }
}
