/*
 * Holds on/off flags for fitting kinds on ducts, round ducts, cable trays and drainage (zigzags,
 * tees, crosses, reducers, bends, Y-tees), plus drainage system, clamp, tap and tee options. The
 * constructor sets the sixteen main check flags to a single value in one step. SetDrainageFitting
 * can afterwards force the drainage ones back on.
 */
namespace BelviLix.Modify.UI
{
    public class TalroRiottings
    {
        public bool IsCheckDuctZigzag = true;
        public bool IsCheckCableTrayZigzag = true;
        public bool IsCheckRectDuctTee = true;
        public bool IsCheckRectDuctCross = true;
        public bool IsCheckCableTrayTee = true;
        public bool IsCheckCableTrayCross = true;
        public bool IsCheckDuctReducer = true;
        public bool IsCheckCableTrayReducer = true;
        public bool IsCheckDrainageTee = true;
        public bool IsCheckDrainageCross = true;
        public bool IsCheckDrainageYTee = true;
        public bool IsCheckRoundDuctZigzag = true;
        public bool IsCheckRoundDuctReducer = true;
        public bool IsCheckRoundDuctBend = true;
        public bool IsCheckRoundDuctTee = true;
        public bool IsCheckRoundDuctCross = true;

        public bool IsCheckDuctBend = false;
        public bool IsCheckCableTrayBend = false;
        public bool DrainageYTeeStyle = false;
        public bool IsDrainageFunctionSystem1 = false;
        public bool IsDrainageFunctionSystem2 = false;
        public bool DrainageClampFitting = true;

        public bool IsDuctNeedTap = false;
        public bool IsAirTerminalDuctNeedTap = false;
        public bool IsDuctNeedTee = false;
        /// <summary>
        /// This is the only constructor, so the true initializers on the sixteen check flags are
        /// always replaced by isChecked. For example, new TalroRiottings(false) turns every one of
        /// them off, while IsCheckDuctBend and IsCheckCableTrayBend stay false and
        /// DrainageClampFitting stays true.
        /// </summary>
        public TalroRiottings(bool isChecked)
        {
            IsCheckDuctZigzag = isChecked;
            IsCheckCableTrayZigzag = isChecked;
            IsCheckRectDuctTee = isChecked;
            IsCheckRectDuctCross = isChecked;
            IsCheckCableTrayTee = isChecked;
            IsCheckCableTrayCross = isChecked;
            IsCheckDuctReducer = isChecked;
            IsCheckCableTrayReducer = isChecked;
            IsCheckDrainageTee = isChecked;
            IsCheckDrainageCross = isChecked;
            IsCheckDrainageYTee = isChecked;
            IsCheckRoundDuctZigzag = isChecked;
            IsCheckRoundDuctReducer = isChecked;
            IsCheckRoundDuctBend = isChecked;
            IsCheckRoundDuctTee = isChecked;
            IsCheckRoundDuctCross = isChecked;
            // These two reassignments match the initializers. IsAirTerminalDuctNeedTap is not
            // touched and keeps false.
            IsDuctNeedTap = false;
            IsDuctNeedTee = false;
        }

        /// <summary>
        /// Turns on only the three drainage tee, cross and Y-tee checks, whatever the constructor
        /// received. Every other flag is left as it is.
        /// </summary>
        public void SetDrainageFitting()
        {
            IsCheckDrainageTee = true;
            IsCheckDrainageCross = true;
            IsCheckDrainageYTee = true;
        }
    }
}
