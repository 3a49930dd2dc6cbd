namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// How two, three or four picked segments lie to each other, which decides the fitting that joins them.
    /// </summary>
    public enum ConnectStyle
    {
        TwoCoplaneElbow,
        TwoCoplaneBranch,
        TwoNonCoplanar,
        TwoParallelConcentric,
        TwoParallelNotConcentric,
        ThreeCoplaneBranch,
        ThreeNonCoplanar,
        FourCoplaneBranch,
        FourNonCoplanar
    }
}
