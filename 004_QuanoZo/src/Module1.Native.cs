using System;
using System.Runtime.InteropServices;

/// <summary>
/// Module1's native functions that the drawing helpers call and no file declared (containers of
/// point arrays); they reach the kernel stand-in in stubs/QuanoZoKernel.
/// </summary>
internal unsafe partial class Module1
{
    internal const string Kernel = "QuanoZoKernel";

    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bga(ulong a0, ulong a1, bool a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void bgb(void* a0, ulong a1, ulong a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void brn(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void byb(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void byk(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern CGmPointArray** bzq(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* bzt(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cag(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void car(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cbd(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mk* cbu(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.ms* ccn(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.nc** cco(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.nc** ccp(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* ccs(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.nc* cct(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mq** cdg(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mq** cdh(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern SByte* cdi(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cdk(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mq* cdl(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mw** cdv(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.mw* cdx(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern SByte* ced(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern SByte* cee(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern SByte* ceh(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cff(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfg(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern Int32* cfi(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cfj(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfk(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfl(void* a0, std._Zero_then_variadic_args_t a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfm(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfn(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cfo(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cfp(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool cft(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cgh(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cgk(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgl(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cgm(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgn(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cgo(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgp(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgq(void* a0, void* a1, void* a2);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* cgu(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgv(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern std.nh* cgx(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cgz(void* a0, void* a1);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void cpi(void* a0);
    [DllImport(Kernel, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void @delete(void* a0, ulong a1);
}
