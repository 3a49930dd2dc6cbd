/*
 * Selects which fuse combination unit value or value list is requested. The first eleven members
 * carry explicit values 0 to 10, and the list members after them continue implicitly from 11
 * upward.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum GetFuseCombinationUnitValuesEnumType
    {

        GetHasFuseCarrier = 0,
        GetHasNeutralFuse = 1,
        GetTechnology = 2,
        GetFuseTypeOf = 3,
        GetFuseSize = 4,
        GetPhaseRating = 5,
        GetNeutralRating = 6,
        GetFuseCarrierRange = 7,
        GetFuseCarrierDesignation = 8,
        GetFuseCarrierPolarity = 9,
        GetBreakingCapacity = 10,
        // Names the calculation engine (063) reads.
        GetBreakingCapacityList,
        /// <summary>
        /// Implicitly 12, one past GetBreakingCapacityList.
        /// </summary>
        GetFuseCarrierDesignationList,
        GetFuseCarrierRangeList,
        GetFuseSizeList,
        GetFuseTypeList,
        GetHasNeutralFuseList,
        GetNeutralRatingList,
        GetOfferRangeList,
        GetPhaseRatingList,
        GetPolesMountingList,
        GetStandardList,
    }
}
