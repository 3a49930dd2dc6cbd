namespace RALBEREN.Interop.BelviLix { internal static class ZZMarker { } }
