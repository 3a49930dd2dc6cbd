using System.Runtime.InteropServices;

// Native layouts of the geometry kernel's objects that this module holds by pointer: a model, a family
// (RFA) model, a profile curve, a geometric model and a point array. Their contents live in the kernel
// (stubs/QuanoZoKernel); this module reaches them only through Module1's native functions.

[StructLayout(LayoutKind.Sequential, Size = 9)]
public struct CQmodel { }

[StructLayout(LayoutKind.Sequential, Size = 114)]
public struct CQmodelRfa { }

[StructLayout(LayoutKind.Sequential, Size = 90)]
public struct CQmrProfileCurve { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct CGmModel { }

/// <summary>A std::vector of CGmPoint: begin, end and capacity pointers (the 16-byte block bya frees is its header in the kernel).</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct CGmPointArray { }
