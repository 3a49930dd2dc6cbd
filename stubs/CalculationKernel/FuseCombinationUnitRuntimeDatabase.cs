// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;

    /// <summary>A small fuse and fuse-carrier offer: gG and aM fuses in NH sizes 00 to 3.</summary>
    public static class FuseCombinationUnitRuntimeDatabase
    {
        private static readonly string[] Sizes = { "00", "1", "2", "3" };
        private static readonly double[] MaxRating = { 160, 250, 400, 630 };

        public static List<FuseOfferMainData> ReadFuseOfferData()
        {
            var list = new List<FuseOfferMainData>();
            var id = 0;
            foreach (var tech in new[] { "gG", "aM" })
                for (var s = 0; s < Sizes.Length; s++)
                    foreach (var r in Catalogue.StandardRatings.Where(x => x >= 16 && x <= MaxRating[s] && (s == 0 || x > MaxRating[s - 1] / 2)))
                        list.Add(new FuseOfferMainData { FuseId = ++id, FuseTechnology = tech, FuseType = "NH", FuseSize = Sizes[s], Rating = r, BreakingCapacity = 120 });
            return list;
        }

        /// <summary>The carriers that take the fuse: the carrier of its size, in three and four poles.</summary>
        public static List<FuseCarrierOfferMainData> ReadFuseCarrierOfferData(int fuseId, bool fullCatalogue)
        {
            var fuse = ReadFuseOfferData().FirstOrDefault(f => f.FuseId == fuseId);
            if (fuse == null) return new List<FuseCarrierOfferMainData>();
            return new[] { "3P", "4P" }.Select(p => new FuseCarrierOfferMainData { FuseCarrierRange = "CarrierRange", FuseCarrierDesignation = "FC" + fuse.FuseSize, Polarity = p }).ToList();
        }
    }
}
