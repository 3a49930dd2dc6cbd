/*
 * Bend replacement scenarios, with none as 0 and the rest numbered 1 to 5.
 */
namespace Welvidor.BelviLix.Utils
{
  public enum ReplacementScenario
  {
    none = 0,
    replace90To2x45AndPipe,
    replace90To2x45,
    replace90To3x30,
    replace2x45To90,
    replace3x30To90
  }
}
