using System;
using System.Runtime.InteropServices;

namespace ZalveZo
{
/// <summary>
/// Module1's native functions that the decompiled files call and no file declared: the kernel's
/// memory, string and container helpers and the destructors of its models. Their bodies were native
/// code of the module; they reach the kernel stand-in in stubs/QuanoZoKernel.
/// </summary>
internal unsafe partial class Module1
{
    internal const string Kernel = "QuanoZoKernel";

    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bga(ulong a0, ulong a1, bool a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bgb(void* a0, ulong a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bjk(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bmg(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bmh(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.hr* bmi(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bno(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern CGmPoint* bns(void* a0, void* a1, void* a2, void* a3);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bnu(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.cj* bpm(void* a0, void* a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern char* bpn(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bpp(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bpq(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bpw(void* a0, ulong a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bqa(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bqb(void* a0, ulong a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bqi(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bqr(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bsc(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.la* bse(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bsg(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bsj(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void crt(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cry(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cte(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void ctn(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void @delete(void* a0, ulong a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* dps(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern char* dqa(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* dqb(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern double fabs(double a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* memcpy(void* a0, void* a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* memmove(void* a0, void* a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* @new(ulong a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcslen16")]
    internal static extern ulong wcslen(char* a0);
}
}

namespace ZalveZo
{
internal partial class Module1
{
    // The screen's device capabilities (Windows).
    [DllImport("user32.dll")] internal static extern bool SetProcessDPIAware();
    [DllImport("user32.dll")] internal static extern IntPtr GetDC(IntPtr hWnd);
    [DllImport("user32.dll")] internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
    [DllImport("gdi32.dll")] internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    /// <summary>Distance between two calculation nodes.</summary>
    internal static double bre(BrabeRex.NodeData a, BrabeRex.NodeData b)
    {
        double dx = a.NodePos.X - b.NodePos.X, dy = a.NodePos.Y - b.NodePos.Y, dz = a.NodePos.Z - b.NodePos.Z;
        return Math.Sqrt(dx * dx + dy * dy + dz * dz);
    }
}
}

namespace ZalveZo
{
internal unsafe partial class Module1
{
    /// <summary>The kernel's constructors of an empty model and an empty family model.</summary>
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern CQmodel* NewQmodel();
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern CQmodelRfa* NewQmodelRfa();
}
}

namespace ZalveZo
{
internal unsafe partial class Module1
{
    /// <summary>The members of a family model: how many, and one member's axis (start, end) with its part number as the result.</summary>
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern int QmodelRfaMemberCount(CQmodelRfa* model);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern int QmodelRfaMember(CQmodelRfa* model, int index, double* start, double* end);
}
}

namespace ZalveZo
{
internal unsafe partial class Module1
{
    /// <summary>The profile curve of a solid of a family model; null when the solid has none.</summary>
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern CQmrProfileCurve* QmodelRfaSolidProfile(CQmodelRfa* model, int solidId);
}
}

namespace ZalveZo
{
internal unsafe partial class Module1
{
    /// <summary>Reads a family's model buffer (SHFamilyProperty.QmodelBufferfor3D) into a family model; the number of members, -1 when unreadable.</summary>
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern int QmodelRfaLoad(CQmodelRfa* model, byte* buffer, int length);

    /// <summary>The root (connect) points of a family model: how many, and one point with its direction.</summary>
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern int QmodelRfaRootCount(CQmodelRfa* model);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)] internal static extern int QmodelRfaRoot(CQmodelRfa* model, int index, double* point, double* dir);

    /// <summary>Loads the family's model buffer into model; false when there is none or it cannot be read.</summary>
    internal static bool LoadFamilyModel(CQmodelRfa* model, System.Collections.Generic.List<byte> buffer)
    {
        if (buffer == null || buffer.Count == 0)
            return false;
        byte[] bytes = buffer.ToArray();
        fixed (byte* p = bytes)
            return QmodelRfaLoad(model, p, bytes.Length) >= 0;
    }
}
}
