namespace Welvidor.BelviLix.Features.Common
{
  /// <summary>
  /// Values are explicit and not consecutive; None is 0, the default when unset.
  /// </summary>
  public enum ExportResult {
    None = 0,
    ExportSuccess = 66414, //G_S_051
    MissingShortPart = 66434,//G_S_071
    UnsupportedPart = 66436,//G_S_073
    InvalidPartNumber = 66437,//G_S_074
    MissingParameters = 66438,//G_S_075
    InternalError = 66440//G_S_077
  }
}
