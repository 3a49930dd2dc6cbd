namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// Text ids of the electrical commands' transactions and messages (their default texts stand
    /// beside each use).
    /// </summary>
    public enum ECommandMessages
    {
        HideArrows = 79001,
        HideFirstPoint,
        HideSecondPoint,
        UnhideBetweenUnions,
        UnhideFailed,
        UnionAdditionFailed,
        ConduitHidingFailed,
        DocumentRegenerationFailed
    }
}
