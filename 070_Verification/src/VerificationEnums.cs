namespace Verification
{
    // The enums below are used across this part and declared nowhere else. Where a value is read
    // from or written to a data file as an int (CheckCode, iStlType, BoltType, BoltGrade,
    // WeldQualityType, WeldConstructType), its number is part of that file's format.

    /// <summary>Design code of a check (XmlCodeSetting.CheckCode).</summary>
    public enum VerificationCode
    {
        Check_GB50017_2003 = 1,
        Check_03S402 = 2,
        Check_AllowStress = 3,
        Check_GB50017_2017 = 4,
        Check_18R4172 = 5,
        Check_GB50011_2010 = 6,
        Check_GB50981_2014 = 7,
        Check_JGJ99_2015 = 8,
    }

    /// <summary>
    /// Kind of a check result: the number each check in ElementCheckDef sets in
    /// XMLCheckResult.iCheckType. The stress check's window names a result row by its member's
    /// text in SHRes.
    /// </summary>
    public enum verfiCheckType
    {
        BendingStrength = 1,
        ShearStrength,
        LocalBearingStress,
        ReducedStress,
        Deflection,
        InPlaneStability,
        OutOfPlaneStability,
        Slenderness,
        TensionBendingStrength = 11,
        CompressionBendingStrength,
        OverallStability,
        AxialStrength,
        NetSectionFracture,
        WeldNormalStress = 17,
        WeldShearStress,
        WeldReducedStress,
        AnchorBoltTension,
        AnchorBoltShear,
        AnchorBoltTensionShear,
        ConcreteBearing,
        BasePlateBending,
    }

    public enum verfiSectionType
    {
        Invalid = -1,
        Sec_Unkown = 0,
        Sec_H,
        Sec_I,
        Sec_Box,
        Sec_C,
        Sec_L,
        Sec_EL,
        Sec_O,
        Sec_OT,
        Sec_TC,
        Sec_TEL,
        Sec_TLL,
        Sec_TSL,
        Sec_2C_BB,
        Sec_2C_CC,
        Sec_2C_FF,
        Sec_2C_SS,
    }

    public enum verfiMemberType
    {
        Beam,
        Column,
        Brace,
    }

    public enum verfiJointType
    {
        Rigid,
        Hinge,
        Other,
    }

    public enum EnStlType
    {
        STL_TYPE_NULL = 0,
        STL_TYPE_Q235,
        STL_TYPE_Q345,
        STL_TYPE_Q345GJ,
        STL_TYPE_Q355,
        STL_TYPE_Q390,
        STL_TYPE_Q420,
        STL_TYPE_Q460,
    }

    /// <summary>
    /// Width-to-thickness class; callers take the larger of two classes as the worse one, so the
    /// order runs from S1 to beyond S5 (MAX). E5 is the last class that keeps the plastic
    /// coefficients of GB50017-2017 clause 6.1.2 (S4 and S5 take 1.0).
    /// </summary>
    public enum EnWTRClass
    {
        WTRCLASS_NULL = 0,
        WTRCLASS_S1,
        WTRCLASS_S2,
        WTRCLASS_S3,
        WTRCLASS_S4,
        WTRCLASS_S5,
        WTRCLASS_MAX,
        E5 = WTRCLASS_S3,
    }

    /// <summary>
    /// Kind of design strength. The bolt checks ask for ftb, fvb, fcb and ftb_yk, which
    /// BlotUtil.GetBoltStrength looks up as FB_T, FB_V, FB_C and FYB_T: the same values.
    /// </summary>
    public enum EnStrehType
    {
        STREH_TYPE_f,
        STREH_TYPE_fv,
        STREH_TYPE_fce,
        STREH_TYPE_fy,
        STREH_TYPE_fu,
        STREH_TYPE_ftb = STREH_TYPE_FB_T,
        STREH_TYPE_fvb = STREH_TYPE_FB_V,
        STREH_TYPE_fcb = STREH_TYPE_FB_C,
        STREH_TYPE_ftb_yk = STREH_TYPE_FYB_T,
        STREH_TYPE_fvb_yk = 5,
        STREH_TYPE_ffw,
        STREH_TYPE_fcw,
        STREH_TYPE_ftw,
        STREH_TYPE_fvw,
        STREH_TYPE_fuf,
        STREH_TYPE_fuw,
        STREH_TYPE_FB_C,
        STREH_TYPE_FB_T,
        STREH_TYPE_FB_V,
        STREH_TYPE_FRB_T,
        STREH_TYPE_FTB_T,
        STREH_TYPE_FYB_T,
    }

    public enum EnWeldRodType
    {
        WELDROD_TYPE_NULL = 0,
        WELDROD_TYPE_E43,
        WELDROD_TYPE_E50,
        WELDROD_TYPE_E55,
        WELDROD_TYPE_E60,
    }

    public enum EnBoardType
    {
        BOARD_TYPE_FLAG,
        BOARD_TYPE_WEB,
    }

    public enum EnSafetyClass
    {
        SAFETY_CLASS_1 = 1,
        SAFETY_CLASS_2,
        SAFETY_CLASS_3,
        SAFETY_CLASS_4,
    }

    public enum EnCommonBoltGrade
    {
        COMMON_BOLT_GRADE_A,
        COMMON_BOLT_GRADE_B,
        COMMON_BOLT_GRADE_C,
    }

    public enum EnWeldQualityType
    {
        WELD_QUALITY_I = 1,
        WELD_QUALITY_II,
        WELD_QUALITY_III,
    }

    public enum EnWeldConstructType
    {
        WELD_FILLET = 1,
    }

    public enum EnMatType
    {
        MAT_TYPE_STL,
        MAT_TYPE_STLBOARD,
    }

    public enum EnElemTypeWTR
    {
        WTR_ELEM_TYPE_AXIS,
        WTR_ELEM_TYPE_BEND,
    }

    public enum EnElemType
    {
        ELEM_TYPE_BEAM,
        ELEM_TYPE_COLM,
        ELEM_TYPE_BRACE,
        ELEM_TYPE_BOLT,
        ELEM_TYPE_WELD,
        ELEM_TYPE_JPANEL,
    }

    public enum EnElemCategory
    {
        ELEM_CATE_MAIN,
        ELEM_Cate_NonStructure,
    }

    public enum EnChkType
    {
        CHK_TYPE_STREH,
        CHK_TYPE_STAB,
    }

    public enum EnBoltType
    {
        BOLT_TYPE_PLAIN,
        BOLT_TYPE_HIGH_STRENGTH_BEARING,
    }

    public enum EnBoltGrade
    {
        BOLT_GRADE_46,
        BOLT_GRADE_48,
        BOLT_GRADE_56,
        BOLT_GRADE_68,
        BOLT_GRADE_88,
        BOLT_GRADE_109,
        BOLT_GRADE_1010,
        BOLT_GRADE_510,
        BOLT_GRADE_610,
    }

    /// <summary>Clause ids of the design codes, stamped into XMLCheckResult.iCodeItem.</summary>
    public class GBDesignCodeDef
    {
        public enum GB02_CodeItem
        {
            CI_5_1_7 = 1, CI_5_2_1, CI_5_2_2, CI_5_2_3, CI_5_2_4, CI_5_2_5, CI_5_2_6, CI_5_2_7_4, CI_5_2_7_5,
            CI_5_3, CI_5_5_1_1, CI_5_6_7_1, CI_5_6_7_2,
        }

        public enum GB03_CodeItem
        {
            CI_6_1_1 = 1, CI_6_1_3, CI_6_1_4, CI_6_1_5, CI_6_2_5, CI_6_2_6, CI_7_1_1, CI_7_1_1_4, CI_7_1_1_5,
            CI_7_1_4, CI_7_1_5, CI_7_2_1, CI_7_2_4, CI_8_1_1, CI_8_1_2, CI_8_1_3, CI_8_2_5_1, CI_8_2_5_2,
            CI_8_2_5_4, CI_8_2_5_5, CI_11_2_1_1, CI_11_2_1_6_1_3, CI_11_2_1_6_1_4, CI_11_2_2_1_1,
            CI_11_2_2_1_2, CI_11_2_2_2_1, CI_11_2_2_2_2, CI_11_2_2_3,
        }

        public enum GB05_CodeItem
        {
            CI_5_2_2_1 = 1, CI_5_2_2_2, CI_5_2_2_3, CI_5_2_2_4, CI_5_3_3_1, CI_5_3_3_2,
        }

        public enum Atlas03S402_CodeItem
        {
            CI_4_3_2 = 1, CI_4_3_3, CI_4_3_4_A, CI_4_3_4_B,
        }

        public enum Atlas02SG704_CodeItem
        {
            CI_4_6 = 1, CI_4_6_1, CI_4_6_2, CI_5_13_1,
        }

        public enum Atlas18R417_2_CodeItem
        {
            CI_5_5_1_2 = 1, CI_5_5_1_3, CI_5_5_2_1, CI_5_5_2_2, CI_5_5_2_2_2, CI_5_5_2_3, CI_5_5_2_4,
            CI_5_5_3_1, CI_5_5_3_3,
        }
    }
}
