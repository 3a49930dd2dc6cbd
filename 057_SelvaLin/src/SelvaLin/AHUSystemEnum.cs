namespace SelvaLin
{
    /// <summary>
    /// Air stream of a unit connection. The System* names stand for the same streams (GAHUDataUtility's names).
    /// </summary>
    public enum AHUSystemEnum
    {
        OutdoorAir,
        SupplyAir,
        ExtractAir,
        ExhaustAir,
        SystemOutdoorAir = OutdoorAir,
        SystemSupplyAir = SupplyAir
    }
}
