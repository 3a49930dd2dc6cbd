namespace CQpd { internal static class ZZMarker { } }
