// The BelviLix native core's functions (C++/CLI) that the commands call; they reach the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    /// <summary>Text id of the sewer tool's selection-mode buttons: the stand-in has no text table, so the callers' default texts show.</summary>
    internal static readonly int flz = 0;

    /// <summary>The licence management dialog; it gives back 0 when the licence is refused.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lfm")]
    internal static extern int lfm(HWND__* owner);

    /// <summary>The user symbol manager of the dataset project.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "kyn")]
    internal static extern int kyn(CMrvProject* project, HWND__* owner);

    /// <summary>Frees a pointer array (and, with flags 1, the array itself).</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "krv")]
    internal static extern void* krv(CObjArray* array, uint flags);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "kwq")]
    internal static extern int kwq(CObjArray* array);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "leq")]
    internal static extern CConnectionHost* leq(CConnectionHostArray* array, int index);

    /// <summary>The host element's id.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lpx")]
    internal static extern long lpx(CConnectionHost* host);

    /// <summary>The host's connection point at the index, or null.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "log")]
    internal static extern CConnectionId* log(CConnectionHost* host, int index);

    /// <summary>The connector id of a connection point.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lpv")]
    internal static extern int lpv(CConnectionId* id);

    /// <summary>The element id of a connection point.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lrs")]
    internal static extern long lrs(CConnectionId* id);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lrr")]
    internal static extern int lrr(CConnectionId* id);

    /// <summary>Whether the host is of the kind.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lrq")]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool lrq(CConnectionHost* host, CConnectionHost.hostTypeKinds kind);

    /// <summary>Whether the host's second kind is the kind.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lrp")]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool lrp(CConnectionHost* host, CConnectionHost.hostTypeKinds kind);

    /// <summary>Writes the preview image of a family file to the image file.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "ksm")]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool ksm(string familyFile, string imageFile);

    /// <summary>Locks the dataset project's table for writing.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ksn")]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool ksn(CMrvProject* project, int table);

    /// <summary>Releases the lock taken by ksn.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "kso")]
    internal static extern void kso(CMrvProject* project, int table);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "kro")]
    internal static extern void* kro(CQpdPipeSeries* series, uint flags);

    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "deleteDuctSeries")]
    internal static extern void* deleteDuctSeries(CQpdDuctSeries* series, uint flags);

    /// <summary>The product-version part of the add-in's registry key.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "kyk")]
    internal static extern char* kyk();

    /// <summary>The release number.</summary>
    [DllImport("BelviLixNative", CallingConvention = CallingConvention.Cdecl, EntryPoint = "lcb")]
    internal static extern int lcb();
}
