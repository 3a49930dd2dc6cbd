namespace Welvidor.BelviLix.Features.Common
{
  /// <summary>
  /// Options for device deletion handling.
  /// </summary>
  public enum SchematicObjectDeletionType
  {
    /// <summary>
    /// None is 0, the value of an unset option.
    /// </summary>
    None,
    DeleteAutomatically,
    ShowWarning,
    DoNotDelete
  }
}
