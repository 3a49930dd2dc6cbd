namespace MCREV_Common { internal static class ZZMarker { } }
