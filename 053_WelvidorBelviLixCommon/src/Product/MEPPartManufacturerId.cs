namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>
    /// Manufacturers whose parts are told apart.
    /// </summary>
    public enum MEPPartManufacturerId
    {
        MCGENERIC,
        LINDAB
    }
}
