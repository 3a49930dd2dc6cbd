namespace MCRevitUtils { internal static class ZZMarker { } }
