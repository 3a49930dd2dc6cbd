/*
 * Lists discipline identifiers as string constants whose values spell out the same text as their
 * member names.
 */
namespace CheckForUpdatesLib.Constants {
  /// <summary>
  /// Being const, each value is copied into calling assemblies at compile time, so changing one
  /// requires rebuilding those callers.
  /// </summary>
  public static class Discipline {
    public const string Ventilation = "Ventilation";
    public const string HeatingAndPiping = "HeatingAndPiping";
    public const string Sprinklers = "Sprinklers";
    public const string Sewerage = "Sewerage";
    public const string Electrical = "Electrical";
    public const string TeleData = "TeleData";
    public const string BuildingAutomation = "BuildingAutomation";
    public const string Room = "Room";
    public const string SystemDesigner = "SystemDesigner";
    public const string CircuitDesigner = "CircuitDesigner";
  }
}
