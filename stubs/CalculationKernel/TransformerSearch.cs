// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalDataApi
{
    using System.Collections.Generic;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipmentSizing;

    /// <summary>
    /// The transformer offer as lists: oil or dry insulation, normal or reduced losses, Dyn11 or Yyn0 connection,
    /// 20 kV or 10 kV primary, 400/410 V secondary, the standard ratings (dry only up to 2500 kVA).
    /// </summary>
    public static class TransformerSearch
    {
        public static List<string> ReadListAuthorizedInsulationOfTransformerMethod1(int frequency, int vrInput, int vr)
        {
            return frequency == 50 || frequency == 60 ? new List<string> { "Oil", "Dry" } : new List<string>();
        }

        public static List<string> ReadListAuthorizedLossesTypeOfTransformerMethod1(int frequency, string insulation, int vrInput, int vr)
        {
            return insulation == "Dry" ? new List<string> { "Normal" } : new List<string> { "Normal", "Reduced" };
        }

        public static List<string> ReadListAuthorizedPrimaryConnectionOfTransformerMethod1(int frequency, string insulation, int vrInput, int vr, string lossesType)
        {
            return new List<string> { "D", "Y" };
        }

        public static List<string> ReadListAuthorizedSecondaryConnectionOfTransformerMethod1(int frequency, string insulation, int vrInput, int vr, string lossesType, string inputConnection)
        {
            return inputConnection == "Y" ? new List<string> { "yn" } : new List<string> { "yn", "y" };
        }

        public static List<double> ReadListAuthorizedRatingOfTransformerMethod1(int frequency, string insulation, int vrInput, int vr, string lossesType, string inputConnection, string outputConnection, bool parallel)
        {
            return PowerTransformerSizingController.StandardRatings.Where(r => insulation != "Dry" || r <= 2500).ToList();
        }

        public static List<double> ReadListAuthorizedVrOfTransformer(bool mediumVoltage, int frequency)
        {
            return mediumVoltage ? new List<double> { 10000, 20000 } : new List<double> { 400, 410 };
        }
    }
}
