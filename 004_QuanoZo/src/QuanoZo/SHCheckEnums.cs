namespace QuanoZo
{
    /// <summary>Design code of a stress check. The Check_*, SHC_*, Standard_* and *_S names are the callers' spellings of the same codes.</summary>
    public enum SHCheckStandard
    {
        Check_GB50017_2003 = 0, SHC_GB50017_Low = 0, Standard_GB50017 = 0, GB50017_S = 0,
        Check_03S402 = 1, SHC_03S402 = 1, Standard_03S402 = 1, G458_S = 1,
        Check_AllowStress = 2, SHC_AllowStress = 2, Standard_AllowStress = 2, Allow_S = 2,
        Check_GB50017_2017 = 3, SHC_GB50017_Hight = 3,
        Check_18R4172 = 4, SHC_18R4172 = 4, Standard_18R4172 = 4, G640_S = 4,
    }

    /// <summary>Orientation of a calculation element.</summary>
    public enum ElementDiretion { HoriEle, VertiEle, ObliqueEle, SpaceEle }

    /// <summary>Load case that a partial factor applies to.</summary>
    public enum SHLoadCaseNo { Dead, Live, Seismic }
}
