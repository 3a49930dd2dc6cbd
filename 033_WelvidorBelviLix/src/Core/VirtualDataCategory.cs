/*
 * Each category is its own bit, from 1 for Generic up to 1 << 16 for MEPModelLink, so a set of
 * categories is an OR of members; for example Wall | Level is 2 | 8 = 10, and None (0) asks for no
 * data.
 */
using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Model data that a command's virtual database loads; combined as flags.
    /// </summary>
    [Flags]
    public enum VirtualDataCategory
    {
        None = 0,
        Generic = 1 << 0,
        Wall = 1 << 1,
        Arc_Wall = 1 << 2,
        Level = 1 << 3,
        LevelLink = 1 << 4,
        Pilaster = 1 << 5,
        WallCutout = 1 << 6,
        Room = 1 << 7,
        RoomLink = 1 << 8,
        Brep = 1 << 9,
        Space = 1 << 10,
        SpaceBoundary = 1 << 11,
        HVACCenterline = 1 << 12,
        HVACCenterlineId = 1 << 13,
        HVACCenterlineNode = 1 << 14,
        MEPModel = 1 << 15,
        MEPModelLink = 1 << 16,
    }
}
