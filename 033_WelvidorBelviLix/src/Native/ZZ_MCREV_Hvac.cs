namespace MCREV_Hvac { internal static class ZZMarker { } }
