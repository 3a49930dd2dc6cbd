// Layout of the BelviLix native core's mrvDiscipline (C++/CLI): the disciplines an element or a selection belongs to.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1)]
public struct mrvDiscipline
{
    /// <summary>
    /// The upper-case members are bits of a discipline selection; the disc* members name one discipline.
    /// </summary>
    public enum disciplineId : short
    {
        discNone = 0,
        HVAC = 1,
        PLUMBING = 2,
        DOMESTIC_WATER = 4,
        ELECTRICAL = 8,
        INFORMATION = 16,
        SECURITY = 32,
        PROCESS = 64,
        FIRE_ALARM = 128,
        HVAC_SCHEMATIC = 256,
        NODISCIP = 512,
        discArch = 1024,
        discHVAC = 1025,
        discSupply = 1026,
        discField = 1027,
    }
}
