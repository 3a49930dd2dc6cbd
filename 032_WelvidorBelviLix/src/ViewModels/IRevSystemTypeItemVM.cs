/*
 * Twenty-three settable flags, one per system type, ranging from air and hydronic systems through
 * fire protection to communication and power. The interface does not limit how many flags are true
 * at once.
 */
using System.Windows.Controls;

namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevSystemTypeItemVM
    {
        /// <summary>
        /// Air system flags: supply, return and exhaust.
        /// </summary>
        bool IsSupplyAir { get; set; }
        bool IsReturnAir { get; set; }
        bool IsExhaustAir { get; set; }
        bool IsReturnHydronic { get; set; }
        bool IsSupplyHydronic { get; set; }
        bool IsOtherPipe { get; set; }
        bool IsDomesticColdWater { get; set; }
        bool IsDomesticHotWater { get; set; }
        /// <summary>
        /// Four fire protection variants: wet, dry, preaction and other.
        /// </summary>
        bool IsFireProtectWet { get; set; }
        bool IsFireProtectDry { get; set; }
        bool IsFireProtectPreaction { get; set; }
        bool IsFireProtectOther { get; set; }
        bool IsSanitary { get; set; }
        bool IsVent { get; set; }
        bool IsGlobal { get; set; }
        /// <summary>
        /// The last eight flags cover communication, controls, data, fire alarm, nurse call, power,
        /// security and telephone.
        /// </summary>
        bool IsCommunication { get; set; }
        bool IsControls { get; set; }
        bool IsData { get; set; }
        bool IsFireAlarm { get; set; }
        bool IsNurseCall { get; set; }
        bool IsPower { get; set; }
        bool IsSecurity { get; set; }
        bool IsTelephone { get; set; }
    }
}
