namespace Welvidor.BelviLix.Features.Common
{
  /// <summary>
  /// Command state used in event driven command execution
  /// </summary>
  public enum CmdState { wait, confChanged, newAlignment, ok, cancel, viewChanged, zoom }
}
