/*
 * Selects which switch value or value list is requested: the eleven single-value members run from
 * 0 to 10, and the list members continue implicitly from 11.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public enum GetSwitchValuesEnumType
    {
        GetRange = 0,
        GetSwitchDesignation = 1,
        GetRating = 2,
        GetPoles = 3,
        GetIsWithdrawable = 4,
        GetHasRemoteOpening = 5,
        GetIsBreakingVisible = 6,
        GetHasMotorMechanism = 7,
        GetIcm = 8,
        GetIcw = 9,
        GetIcwBreakingTime = 10,
        // Names the calculation engine (063) reads.
        BreakVisibilityList,
        /// <summary>
        /// Implicitly 12, so inserting a member above it shifts this value and every later one.
        /// </summary>
        DesignationList,
        IcmList,
        IcwBreakingTimeList,
        IcwList,
        MotorMechanismList,
        PolesList,
        RangesList,
        RatingList,
        RemoteOpeningList,
        WithdrawalList,
    }
}
