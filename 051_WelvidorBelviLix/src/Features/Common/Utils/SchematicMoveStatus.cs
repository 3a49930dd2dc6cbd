/*
 * Move states for schematic objects, numbered 0 to 3, from ScKeepSame to ScMove.
 */
namespace Welvidor.BelviLix.Features.Common.Utils
{
  public enum SchematicMoveStatus
  {
    ScKeepSame = 0,
    ScHold = 1,
    ScAdjust = 2,
    ScMove = 3
  }
}
