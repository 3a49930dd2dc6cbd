namespace MCPARTS { internal static class ZZMarker { } }
