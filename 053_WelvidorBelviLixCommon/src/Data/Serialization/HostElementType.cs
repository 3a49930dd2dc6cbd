namespace Welvidor.BelviLix.Common.Data.Serialization
{
  /// <summary>
  /// Values of EcodialParameterReference.HostElementType: the kind of element a parameter belongs to.
  /// </summary>
  public static class HostElementType
  {
    public const int ANY = 0;
    public const int PANEL = 1;
    public const int CIRCUIT = 2;
  }
}
