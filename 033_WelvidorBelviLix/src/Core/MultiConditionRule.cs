namespace Welvidor.BelviLix
{
    /// <summary>
    /// How an item's selection conditions combine.
    /// </summary>
    public enum MultiConditionRule
    {
        BoolAnd,
        BoolOr,
        BoolXor,
    }
}
