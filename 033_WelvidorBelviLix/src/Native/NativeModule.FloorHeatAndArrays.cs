// The BelviLix native core's helper functions (C++/CLI) for the floor heating, cable tray and connection commands; they reach the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

internal static unsafe partial class NativeModule
{
    /// <summary>The folder of the product's shared design files (UTF-16).</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "serverPath")]
    internal static extern char* serverPath();

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "floorHeatInstallationCode")]
    internal static extern char* floorHeatInstallationCode(CMrvFloorHeatCircuit* circuit);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "floorHeatStandardCode")]
    internal static extern char* floorHeatStandardCode(CMrvFloorHeatCircuit* circuit);

    /// <summary>The circuit's pipe diameter, mm.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "floorHeatCircuitDiameter")]
    internal static extern double floorHeatCircuitDiameter(CMrvFloorHeatCircuit* circuit);

    /// <summary>Frees a pointer array's storage (and the array, with flag 1).</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "destroyObjArray")]
    internal static extern void* destroyObjArray(CObjArray* array, uint flags);

    /// <summary>The native sized delete of an object of the core.</summary>
    internal static void delete(void* obj, uint size) => deleteObject(obj, 1);

    /// <summary>The characters of a native text.</summary>
    internal static char* get_chars(CWsz text) => text.chars;
}
