namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum GetCircuitBreakerValuesEnumType

    {
        /// <summary>
        /// Selects which list of catalogue values a circuit breaker lookup returns; the numbers
        /// identify each list, so keep them fixed.
        /// </summary>
        GetStandard = 0,
        GetRanges = 1,
        GetBreakingDesignation = 2,
        GetRatings = 3,
        GetPoles = 4,
        GetTripUnitCurve = 5,
        GetTripUnitRating = 6,
        GetBreakingCapacity = 7,
        // Names the calculation engine (063) reads.
        BreakingDesignationList,
        CaptionList,
        PolesCountList,
        ProtectionDeviceDesignationList,
        ProtectionDeviceRatingList,
        RangesList,
        RatingsList,
        StandardsList,
        // Asks for no particular list: the engine answers with its default (the standards).
        DefaultMethod,
    }
}
