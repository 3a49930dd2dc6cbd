// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    /// <summary>A small switch-disconnector offer: three frames, three or four poles, fixed or withdrawable.</summary>
    public static class SwitchRuntimeDatabase
    {
        public static List<ISwitchManualChoiceData> ReadSwitchOfferDataAsISwitchManualChoiceDataList(bool fullCatalogue)
        {
            var list = new List<ISwitchManualChoiceData>();
            var frames = new[] { new { D = "SW63", Max = 63.0, Icw = 3.0 }, new { D = "SW160", Max = 160.0, Icw = 5.0 }, new { D = "SW630", Max = 630.0, Icw = 8.0 } };
            foreach (var f in frames)
                foreach (var r in Catalogue.StandardRatings.Where(x => x >= 40 && x <= f.Max && x > f.Max / 4))
                    foreach (var poles in new[] { 3, 4 })
                        foreach (var withdrawable in new[] { false, true })
                            list.Add(new SwitchManualChoiceData
                            {
                                Range = "SwitchRange", Designation = f.D, Rating = r, InterruptedPoles = poles, Withdrawable = withdrawable,
                                RemoteOpening = f.Max > 63, BreakVisible = true, MotorMechanism = f.Max > 160, Icm = f.Icw * 2.1, Icw = f.Icw, IcwBreakingTime = 1,
                            });
            return list;
        }
    }
}
