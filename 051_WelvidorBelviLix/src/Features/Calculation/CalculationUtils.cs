/*
 * Gives static access to the sprinkler standard list by forwarding to the sprinkler calculation
 * view model's builder and returning its list.
 */
#nullable enable
using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Calculation
{
    public class CalculationUtils
    {
        public static List<SimpleItemVM> CreateSprinklerStandardList()
        {
            return CRevSprinklerCalculationVM.createSprinklerStandardList();            
        }
        
    }
}
