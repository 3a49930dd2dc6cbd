// BelviLix element and calculation layer (Welvidor.BelviLix): the constants the tools share.
namespace Welvidor.BelviLix
{
    public static class CRevConstants
    {
        /// <summary>Millimetres in a foot, Revit's internal length unit.</summary>
        public const double feetToMM = Welvidor.RevitAPI.Common.Utility.knFeetToMM;
    }
}
