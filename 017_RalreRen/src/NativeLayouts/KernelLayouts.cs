// Native layouts of the C++/CLI module: value types of the given sizes, reached only through pointers.
using System.Runtime.InteropServices;

/// <summary>
/// These layouts are in the global namespace, so code in any namespace can name them without a
/// using directive, as ClashImageExport does with CGmModel and CGmPoint.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CByteBuffer { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmColor { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmCoordSystem { }
/// <summary>
/// At 48 bytes this is twice CGmPoint's 24, so a CGmLine* moves 48 bytes per increment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct CGmLine { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmLineSegment { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmModel { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmPlane { }
/// <summary>
/// The 24 bytes hold the three doubles that ClashImageExport passes to PointSetCoordinates. With no
/// fields, C# treats a local of this type as assigned, so its address can be taken before the
/// native call fills it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmPoint { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmPointArray { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmPointArrayArray { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CGmPointSource { }
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmVector { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CQ3dGeometry { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct Point2d { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct Point3d { }

/// <summary>The exception record and context that a structured-exception filter receives.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _EXCEPTION_POINTERS { }
