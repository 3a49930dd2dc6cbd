/*
 * Gives each program a short code string as a compile-time constant.
 */
namespace CheckForUpdatesLib.Constants {
  public class ProgramName {
    public const string BelviLixForAutoCAD = "mcaca";
    public const string BelviLixForRevit   = "mcrev";
    public const string BelviLixforBricsCAD= "mcbrx";
  }
}
