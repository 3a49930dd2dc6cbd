namespace MCREV_Interop { internal static class ZZMarker { } }
