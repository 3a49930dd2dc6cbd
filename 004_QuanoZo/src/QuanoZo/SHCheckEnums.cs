namespace QuanoZo
{
    /// <summary>
    /// Design code of a stress check, numbered as 070's VerificationCode and SHCommonSettings.CurrentCheckCode.
    /// The Check_*, SHC_*, Standard_* and *_S names are the callers' spellings of the same codes.
    /// </summary>
    public enum SHCheckStandard
    {
        Check_GB50017_2003 = 1, SHC_GB50017_Low = 1, Standard_GB50017 = 1, GB50017_S = 1,
        Check_03S402 = 2, SHC_03S402 = 2, Standard_03S402 = 2, G458_S = 2,
        Check_AllowStress = 3, SHC_AllowStress = 3, Standard_AllowStress = 3, Allow_S = 3,
        Check_GB50017_2017 = 4, SHC_GB50017_Hight = 4,
        Check_18R4172 = 5, SHC_18R4172 = 5, Standard_18R4172 = 5, G640_S = 5,
    }

    /// <summary>Orientation of a calculation element.</summary>
    public enum ElementDiretion { HoriEle, VertiEle, ObliqueEle, SpaceEle }

    /// <summary>Load case that a partial factor applies to.</summary>
    public enum SHLoadCaseNo { Dead, Live, Seismic }
}
