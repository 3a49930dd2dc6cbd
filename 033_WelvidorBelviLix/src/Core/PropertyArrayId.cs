namespace Welvidor.BelviLix
{
    /// <summary>
    /// Dataset property arrays that a command reads.
    /// </summary>
    public enum PropertyArrayId
    {
        pai_ProductProducts,
        pai_ProductClasses,
        Plant,
        PROCONDITIONS,
        PIPES_ID,
    }
}
