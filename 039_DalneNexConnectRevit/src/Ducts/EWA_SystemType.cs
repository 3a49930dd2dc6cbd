namespace BelviLix.Plugins.MagiDefines
{
    /// <summary>
    /// The four air streams of an air handling unit: outdoor air in, supply air out, extract air
    /// in, exhaust air out.
    /// </summary>
    public enum EWA_SystemType
    {
        Undefined = -1,
        OdaAir,
        SupplyAir,
        ExtractAir,
        ExhaustAir
    }
}
