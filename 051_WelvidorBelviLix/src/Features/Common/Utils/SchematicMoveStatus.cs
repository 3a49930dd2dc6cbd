namespace Welvidor.BelviLix.Features.Common.Utils
{
  public enum SchematicMoveStatus
  {
    /// <summary>
    /// Value 1 is skipped; casting 1 gives no named member.
    /// </summary>
    ScKeepSame = 0,
    ScAdjust = 2,
    ScMove = 3
  }
}
