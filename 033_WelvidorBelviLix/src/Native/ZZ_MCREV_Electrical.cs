namespace MCREV_Electrical { internal static class ZZMarker { } }
