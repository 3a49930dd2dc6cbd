/*
 * Collects the platform-invoke imports, static fields and GC handle helpers that the rest of
 * Module1 relies on. Every import targets the library named by Native with the cdecl convention
 * and passes raw pointers to layouts from NativeLayouts. That is why the class is unsafe, and
 * callers must pin managed memory or supply unmanaged memory for each call. The handle helpers let
 * an IntPtr-sized slot inside unmanaged memory keep a managed object alive: SetHandleTarget
 * allocates on first use, and FreeHandle releases and clears. The static fields start at their
 * language defaults, apart from the DllMain reason.
 */
using System;
using System.Runtime.InteropServices;
using NativeLayouts;
using ZenvaTo;

/// <summary>
/// Module1's members that the decompiled files call and no file declared: the native helpers (their bodies
/// were native code of the module; they reach the stand-in in stubs/RalreRenNative), the module's start-up
/// state, the robust-predicate constants, and the handle slots of the module's start-up objects.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// One library name serves every import; DllImport resolves it when the first of them is
    /// called, so a missing library surfaces as DllNotFoundException at that call.
    /// </summary>
    private const string Native = "RalreRenNative";

    // Robust geometric predicates: machine epsilon, the splitter and the error bounds that exactinit sets.
    internal static double epsilon, splitter, resulterrbound;
    /// <summary>
    /// Shared by every caller; the code here only declares them, so each reads 0 until set.
    /// </summary>
    internal static double ccwerrboundA, ccwerrboundB, ccwerrboundC;
    internal static double o3derrboundA, o3derrboundB, o3derrboundC;
    internal static double iccerrboundA, iccerrboundB, iccerrboundC;
    internal static double isperrboundA, isperrboundB, isperrboundC;

    /// <summary>
    /// Each point is a pointer to its coordinates; managed arrays must be held with fixed for the
    /// whole call.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern double orient2dexact(double* pa, double* pb, double* pc);

    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern double orient3dexact(double* pa, double* pb, double* pc, double* pd);

    // The module's start-up state.
    internal static bool jva, jvc, jvf, jvi;
    /// <summary>
    /// Like jva to jvi, this has no initialiser and starts at zero.
    /// </summary>
    internal static int jvd;
    /// <summary>
    /// Starts at uninitialized, the enum's zero value.
    /// </summary>
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    /// <summary>
    /// Starts at uint.MaxValue rather than 0, so a stored reason of 0 differs from the initial
    /// value.
    /// </summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    /// <summary>
    /// MarshalAs U1 reads a one-byte bool; the default four-byte BOOL marshalling would also read
    /// the three bytes after it.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool rob();

    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool roc();

    /// <summary>
    /// These void imports take no arguments, so any effect they have is on state held by the
    /// library.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void rof();

    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void rox();

    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void _app_exit_callback();

    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void _exit_callback();

    /// <summary>A slot holding a handle to a managed object, for native memory.</summary>
    internal static void AllocHandle(GcHandleSlot* slot)
    {
        *(IntPtr*)slot = GCHandle.ToIntPtr(GCHandle.Alloc(null));
    }

    internal static void FreeHandle(GcHandleSlot* slot)
    {
        // The slot's first pointer-sized bytes hold the handle, and zero means none is held.
        IntPtr p = *(IntPtr*)slot;
        if (p != IntPtr.Zero)
        {
            // Clearing the slot after Free makes a second FreeHandle a no-op instead of freeing a
            // handle that is already released.
            GCHandle.FromIntPtr(p).Free();
            *(IntPtr*)slot = IntPtr.Zero;
        }
    }

    internal static void SetHandleTarget(GcHandleSlot* slot, object target)
    {
        // Allocates on first use, so callers need not call AllocHandle beforehand.
        if (*(IntPtr*)slot == IntPtr.Zero) AllocHandle(slot);
        GCHandle h = GCHandle.FromIntPtr(*(IntPtr*)slot);
        // A normal handle keeps its target reachable until the target changes or the handle is
        // freed; setting null releases the object but keeps the handle.
        h.Target = target;
    }

    // Native container helpers of the module (allocation, list, tree and vector operations).
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void jzl();
    /// <summary>
    /// void pointer results point outside the managed heap, so the garbage collector neither tracks
    /// nor frees that memory.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* krs(ulong byteCount);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void keq(dq* ptr, dq* source);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ksk(fa* ptr, uint value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ktr(ku* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void kvb(ulong target);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void kww(Record16Bytes78* self, kw* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void kyo(es* ptr, eq* source);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* kzd(kw* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void leb(Record16Bytes98* self, pu* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* ler(pu* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lfh(Block24R* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lfj(Block24F* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern SAPPoint** lgd(SAPPoint** first, ulong count, SAPPoint** dest);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lgo(Block24R* self, uint** value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lgp(Block24R* self, uint** value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lgt(Block24F* self, SAPPoint** value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lgu(Block24F* self, SAPPoint** value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lhp(qv* self);
    /// <summary>
    /// Returns a one-byte bool, marshalled with U1 as rob and roc are.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool lku(ComparableRef* left, ComparableRef* right);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lmb(Record8Bytes66* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lmn(Record8Bytes67* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lnb(Record16Bytes92* self, ListAllocator* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* lni(ListAllocator* allocator);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lop(ListReleaseBase* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lpe(ListNodeRef* ptr, uint value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lpr(ListNodeRef* ptr, TreeNodeAllocator* value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lru(Block24B* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lrw(Record8Bytes51* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void lsf(Block24M* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ltg(Block24B* self, CGmPoint* value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ltk(Block24M* self, int* value);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* lto(Blob009Size16* self, long* key);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void* ltr(Blob010Size16* self, long* key);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void rjj(bam* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] internal static extern bool rlf(Block16E* left, Block16E* right);
    // The clash kernel: element and pair containers, element geometry as boxes, the broad and the narrow phase.
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ElementContainer* ConstructElementContainer(ElementContainer* self);
    /// <summary>
    /// Construct calls take the storage to build in as self and return a pointer of the same type;
    /// the Destroy imports take that pointer back.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashPairContainer* ConstructClashPairContainer(ClashPairContainer* self);
    /// <summary>
    /// BroadPhaseRun later takes only self, so the broad phase must keep both containers from
    /// construction on, and they have to outlive it.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern BroadPhaseInterface* ConstructBroadPhaseInterface(BroadPhaseInterface* self, ElementContainer* elements, ClashPairContainer* pairs);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void DestroyElementContainer(ElementContainer* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void DestroyClashPairContainer(ClashPairContainer* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashPrimitives* CreateClashPrimitives();
    /// <summary>
    /// A box crosses as six doubles, x0 y0 z0 and x1 y1 z1; AddRun adds a further vector, two sizes
    /// and an int flag per call.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ClashPrimitivesAddBox(ClashPrimitives* self, double x0, double y0, double z0, double x1, double y1, double z1);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void ClashPrimitivesAddRun(ClashPrimitives* self, double x0, double y0, double z0, double x1, double y1, double z1, double wx, double wy, double wz, double w, double h, int round);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int ClashPrimitivesCount(ClashPrimitives* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashElement* ElementContainerAdd(ElementContainer* self, int index, int group, ClashPrimitives* primitives);
    /// <summary>
    /// Removal takes the pair container as well, so pairs can change along with the element list.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int ElementContainerRemove(ElementContainer* self, ClashPairContainer* pairs, int index);
    /// <summary>
    /// Counts are 64-bit longs and the At imports take long positions, so loops over them should
    /// use long as well.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern long ElementContainerCount(ElementContainer* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashElement* ElementContainerAt(ElementContainer* self, long i);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashPrimitives* ToClashPrimitives(ClashElement* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int ClashElementIndex(ClashElement* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern long ClashPairCount(ClashPairContainer* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern ClashPair* ClashPairAt(ClashPairContainer* self, long i);
    /// <summary>
    /// which selects one of the pair's elements, and the result is an int index.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int ClashPairElementIndex(ClashPair* self, int which);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int ClashPairType(ClashPair* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern double ClashPairDistance(ClashPair* self);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern long BroadPhaseRun(BroadPhaseInterface* self, double expand);
    /// <summary>
    /// The two tolerances and supportSoft, an int flag, are passed by value for each pair tested.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern int NarrowPhaseTest(ClashPair* pair, double hardTolerance, double softTolerance, int supportSoft);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern long ClashPairContainerCompact(ClashPairContainer* self);

    // The clearance maps of the narrow phase (their bodies were native code of the module).
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void DestroyInsulationMap(Record16Bytes88* self, NativeInsulationMapBase* map);
    /// <summary>
    /// Each Destroy call receives both the owning record and the map or list it holds.
    /// </summary>
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void DestroySymbolBoxList(Record16Bytes94* self, NativeSymbolBoxListBase* list);
    [DllImport(Native, CallingConvention = CallingConvention.Cdecl)] internal static extern void DestroyProfileList(Record16Bytes90* self, NativeProfileListBase* list);
}

/// <summary>How far the native start-up of the module has come.</summary>
internal enum __scrt_native_startup_state
{
    /// <summary>
    /// Members keep their default numbering from 0, so a field of this type starts at
    /// uninitialized.
    /// </summary>
    uninitialized,
    initializing,
    initialized,
}
