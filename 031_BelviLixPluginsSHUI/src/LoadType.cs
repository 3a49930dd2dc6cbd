namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Keys of an MEP load's basic loads beyond the friction (1) and seismic (2, 3) ones: the
    /// capacity loads, whose spaces are linked (W follows D, D follows the friction load).
    /// </summary>
    public enum LoadType
    {
        TYPE_CAPACITY_D = 4,
        TYPE_CAPACITY_W = 5
    }
}
