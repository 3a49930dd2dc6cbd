/*
 * Piping command events, with None as the default value of 0.
 */
namespace Welvidor.BelviLix.Features.Piping
{
  public enum CommandEvents {  None, drawNetwork, confChanged, viewChanged, zoom};
}
