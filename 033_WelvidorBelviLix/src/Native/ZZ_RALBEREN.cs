namespace RALBEREN { internal static class ZZMarker { } }
