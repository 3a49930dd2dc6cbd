/*
 * A value type with only public fields. Because it is a struct it is copied on assignment, so code
 * that fills it must take it by ref or return it, or the values never reach the caller. The flange
 * and web width-to-thickness ratios, limits and exceed flags sit beside their EnWTRClass grades.
 */
namespace Verification
{
    /// <summary>
    /// Effective (reduced) section of a member and its width-to-thickness grading, filled by
    /// CodeParameterDef.InitEffectiveSectionInfo and the GetEffectiveSectionInfo methods.
    /// </summary>
    public struct EffectiveSectionInfo
    {
        public bool bEffect;
        public double dAe;
        public double dNetCoeff;
        public EnWTRClass enSectWTRClass;
        public EnWTRClass enFlagWTRClass;
        public EnWTRClass enWebWTRClass;
        public verfiSectionType enSectType;
        public double ex;
        public double ey;
        public double Ixc;
        public double Iyc;
        public double Wxc1;
        public double Wxc2;
        public double Wyc1;
        public double Wyc2;
        public double CToL;
        public double CToB;
        public double dFlagWTR;
        public double dFlagWTRLimit;
        public bool bFlagWTRExceedLimit;
        public double dWebWTR;
        public double dWebWTRLimit;
        public bool bWebWTRExceedLimit;
        public double dFlagCalcWe;
        public double dWebCalcCoeff;
    }
}
