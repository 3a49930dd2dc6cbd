// Native layouts of the C++/CLI module: value types of the given sizes, reached only through pointers.
using System.Runtime.InteropServices;

namespace ZenvaTo
{
    /// <summary>
    /// Every layout in ZenvaTo is 8 bytes. Having no fields, each takes its whole size from the
    /// Size attribute; without the attribute it would shrink to 1 byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ClashPrimitives { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct BroadPhaseInterface { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct BroadPhaseSap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct CMeshCollisionDetect { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ClashElement { }
    /// <summary>
    /// ClashPair, ClashPairContainer and ClashPairIter are the same size but are distinct types, so
    /// a pointer to one does not convert to a pointer to another without a cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ClashPair { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ClashPairContainer { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ClashPairIter { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ElementContainer { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct SAPBox { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct SAPPoint { }
}
