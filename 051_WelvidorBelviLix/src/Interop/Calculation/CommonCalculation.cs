// BelviLix element and calculation layer (Welvidor.BelviLix): the calculation standards a dataset can set on a document (CRevDocument.domesticWaterStandard).
namespace Welvidor.BelviLix
{
    public static class CommonCalculation
    {
        /// <summary>The domestic water standards; 0 while no dataset sets one.</summary>
        public enum eDomesticWaterStandard
        {
            None = 0,
            BS = 1,
            NRA = 2
        }
    }
}
