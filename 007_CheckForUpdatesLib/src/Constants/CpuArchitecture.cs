/*
 * Provides the two CPU architecture labels as compile-time string constants.
 */
namespace CheckForUpdatesLib.Constants {
  public static class CpuArchitecture {
    public const string X64 = "64-bit";
    public const string X86 = "32-bit";
  }
}
