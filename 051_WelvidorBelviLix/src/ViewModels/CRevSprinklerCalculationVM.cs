using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The sprinkler calculation's choices: the design standards a sprinkler network is calculated
    /// by, each item's id the standard's number.
    /// </summary>
    public class CRevSprinklerCalculationVM
    {
        public enum SprinklerStandard
        {
            EN12845 = 0,
            NFPA13 = 1,
        }

        public static List<SimpleItemVM> createSprinklerStandardList()
        {
            return new List<SimpleItemVM>
            {
                new SimpleItemVM("EN 12845", (long)SprinklerStandard.EN12845),
                new SimpleItemVM("NFPA 13", (long)SprinklerStandard.NFPA13),
            };
        }
    }
}
