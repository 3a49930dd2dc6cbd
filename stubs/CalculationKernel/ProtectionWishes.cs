// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes
{
    using System;

    /// <summary>What a user asks of a breaker.</summary>
    public class ProtectionWishes
    {
        public ProtectionWishes(string range, string breakDesignation, double rating, PolesTypeEnum poles, string protectDesignation, double protectRating, string other)
        {
            Range = range; BreakDesignation = breakDesignation; Rating = rating; Poles = poles; ProtectDesignation = protectDesignation; ProtectRating = protectRating;
        }
        public string Range { get; }
        public string BreakDesignation { get; }
        public double Rating { get; }
        public PolesTypeEnum Poles { get; }
        public string ProtectDesignation { get; }
        public double ProtectRating { get; }
    }
}
