/*
 * Declares the module's entry points into the native library named by NativeLibrary through
 * P/Invoke. It also holds the module's static start-up flags and progress objects, and three
 * managed helpers: a regex error thrower, a domain-unload handler and a level lookup for points.
 * The parse code uses the memory calls together with the list calls: each list block is allocated,
 * filled record by record, written to the database, emptied by its free function and released with
 * delete. Booleans are marshalled as one byte (U1) rather than the four-byte Windows BOOL, and
 * strings as null-terminated ANSI text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// The native half of the module: each function reaches the stand-in library FenroRiaNative
// (stubs/FenroRiaNative), and the module's start-up state lives here.
internal partial class Module1
{
    /// <summary>
    /// The runtime resolves this name on the first call to any declared function, and throws
    /// DllNotFoundException at that call if the library cannot be found.
    /// </summary>
    private const string NativeLibrary = "FenroRiaNative";

    internal static bool mtc;
    internal static bool mte;
    internal static bool mth;
    internal static bool mtk;
    internal static int LockCount;
    internal static int InitialState;
    internal static bool IsInitialized;
    internal static Progress ParseProgress;
    internal static Progress ReadProgress;
    internal static Progress ScanProgress;
    internal static Progress WriteProgress;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    // Memory.
    [DllImport(NativeLibrary)] internal static extern unsafe void* mxz(ulong count, ulong size, [MarshalAs(UnmanagedType.U1)] bool zero);
    [DllImport(NativeLibrary)] internal static extern unsafe void mya(void* ptr, ulong count, ulong size);
    /// <summary>
    /// ClearMemory calls this with the same size it used when allocating each list, and only after
    /// that list's own free function.
    /// </summary>
    [DllImport(NativeLibrary)] internal static extern unsafe void delete(void* ptr, ulong size);
    /// <summary>
    /// The managed name memmove is bound to the export fr_memmove, so calls never reach a symbol
    /// named memmove.
    /// </summary>
    [DllImport(NativeLibrary, EntryPoint = "fr_memmove")] internal static extern unsafe void* memmove(void* dest, void* src, ulong size);

    // Trees, maps and vectors of the broad phase.
    [DllImport(NativeLibrary)] internal static extern unsafe void nsc(TreeHead* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void nyf(TreeHead* a);
    [DllImport(NativeLibrary)] internal static extern unsafe TreeNode* ntk(ListAllocator* a);
    [DllImport(NativeLibrary)] internal static extern unsafe TreeNode* oab(ListAllocator* a, uint* val);
    [DllImport(NativeLibrary)] internal static extern unsafe void nwk(std.UintSet* a, std.InsertResult* d, [MarshalAs(UnmanagedType.U1)] bool leftish, uint* val, NilTag nil);
    [DllImport(NativeLibrary)] internal static extern unsafe void nvg(std.UintPtrVector* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void nrn(SapPointVector* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void ocq(std.IntMap* a, std.MapIterator* d, int* key);
    [DllImport(NativeLibrary)] internal static extern unsafe void ofk(std.MapIteratorBase* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void vok(std.apy* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void vtt(std.apy* a);
    [DllImport(NativeLibrary)] internal static extern unsafe std.apz* vpo(std.aqb* a);
    [DllImport(NativeLibrary)] internal static extern unsafe std.apz* vqr(std.app* a, std.cf* key);
    [DllImport(NativeLibrary)] internal static extern unsafe void vtm(std.apo* a);
    [DllImport(NativeLibrary)] internal static extern unsafe void vui(std.apo* a, std.apm* d);
    [DllImport(NativeLibrary)] internal static extern unsafe void vmj(LannoTro.ClashDatabase* a);
    [DllImport(NativeLibrary)] internal static extern unsafe int oss(std.cf* left, std.cf* right);

    // Strings and regular expressions.
    [DllImport(NativeLibrary)] internal static extern unsafe void vhg(std.aml* a);
    [DllImport(NativeLibrary)] internal static extern unsafe int vhw(std.akv* a, int mask, int value);
    [DllImport(NativeLibrary)] [return: MarshalAs(UnmanagedType.U1)] internal static extern unsafe bool vjp(sbyte* first1, sbyte* last1, sbyte* first2, std.akg* pred);

    // Module start-up and shut-down.
    [DllImport(NativeLibrary)] internal static extern unsafe void vwa(arm* a, [MarshalAs(UnmanagedType.LPStr)] string message);
    [DllImport(NativeLibrary)] internal static extern void vvc();
    [DllImport(NativeLibrary)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool vuy();
    [DllImport(NativeLibrary)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool vuz();
    [DllImport(NativeLibrary)] internal static extern void _cexit();
    [DllImport(NativeLibrary)] internal static extern void _exit_callback();
    [DllImport(NativeLibrary)] internal static extern void _app_exit_callback();

    // The store of parsed MEP objects.
    [DllImport(NativeLibrary)] internal static extern unsafe int OpenDatabase(SQLite.Database* db, [MarshalAs(UnmanagedType.LPStr)] string path);
    [DllImport(NativeLibrary)] internal static extern unsafe void CloseDatabase(SQLite.Database* db);
    [DllImport(NativeLibrary)] internal static extern unsafe int InsertMEPSegments(SQLite.Database* db, NativeSegmentList* list);
    [DllImport(NativeLibrary)] internal static extern unsafe int InsertMEPFamilies(SQLite.Database* db, NativeFamilyList* list);
    /// <summary>
    /// AddElement appends one record per kept segment: label, category as int, start and end points
    /// in feet, then width and height in feet.
    /// </summary>
    [DllImport(NativeLibrary)] internal static extern unsafe void SegmentListAdd(NativeSegmentList* list, int id, int category, double sx, double sy, double sz, double ex, double ey, double ez, double width, double height);
    /// <summary>
    /// One record per family instance: label, category as int, then the minimum and maximum corners
    /// of its box in feet.
    /// </summary>
    [DllImport(NativeLibrary)] internal static extern unsafe void FamilyListAdd(NativeFamilyList* list, int id, int category, double minX, double minY, double minZ, double maxX, double maxY, double maxZ);
    /// <summary>
    /// Empties the list's contents; the list block itself is released separately by delete.
    /// </summary>
    [DllImport(NativeLibrary)] internal static extern unsafe void SegmentListFree(NativeSegmentList* list);
    [DllImport(NativeLibrary)] internal static extern unsafe void FamilyListFree(NativeFamilyList* list);

    internal static void ThrowRegexError(std.regex_constants.error_type code)
    {
        // Concatenation appends the enum member's name, turning a native regex error code into a
        // managed ArgumentException.
        throw new ArgumentException("regular expression error: " + code);
    }

    /// <summary>
    /// The domain-unload handler: runs the native shut-down once.
    /// </summary>
    internal static unsafe void vvu(object sender, EventArgs e)
    {
        // The sender and event arguments are ignored.
        RunNativeShutdown(null);
    }

    /// <summary>
    /// Finds the level a point stands on: curLevel is the highest level at or below the point's
    /// height (curGap the height above it); belowLevel, the fallback for a point under every level,
    /// is the lowest level (belowGap its distance). Levels are keyed by elevation.
    /// </summary>
    internal static void FindNearestLevel(ObriLia.Point3D refPoint, SortedList<double, Autodesk.Revit.DB.Level> levelList,
        ref double belowGap, ref double curGap, ref Autodesk.Revit.DB.Level belowLevel, ref Autodesk.Revit.DB.Level curLevel)
    {
        // The outputs are reset first, so an empty or null list leaves both levels null while the
        // gaps keep the caller's values.
        belowLevel = null;
        curLevel = null;
        if (levelList == null || levelList.Count == 0)
        {
            return;
        }
        // SortedList iterates in ascending elevation, so the last level that qualifies is the
        // highest one at or below the point.
        foreach (KeyValuePair<double, Autodesk.Revit.DB.Level> pair in levelList)
        {
            // A tolerance of 0.001 lets a point just under a level count as standing on it, so
            // curGap can be slightly negative. With levels at 0, 10 and 20, Z=15 gives level 10
            // and curGap 5, while Z=9.9995 gives level 10 and curGap -0.0005.
            if (pair.Key <= refPoint.Z + 0.001)
            {
                curLevel = pair.Value;
                curGap = refPoint.Z - pair.Key;
            }
        }
        // Always the lowest level, whatever the point's height. With Z=-3 and the lowest level at
        // 0, curLevel stays null, curGap is untouched and belowGap is 3.
        belowLevel = levelList.Values[0];
        belowGap = Math.Abs(refPoint.Z - levelList.Keys[0]);
    }
}
