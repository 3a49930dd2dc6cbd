/*
 * Static helpers of the Module1 partial class, in three groups: pointer-level accessors over
 * native structures, Revit MEP element and geometry utilities, and module load and shutdown
 * support. Most native helpers treat the first 8 bytes of a structure as a stored address and read
 * it, overwrite it, offset from it, or reinterpret the structure's own address as another type.
 * Many are identity forwards or empty bodies that do no work. Node storage for the apz-based
 * structures is reserved through mxz and released through mya, always with an element size of 80
 * bytes, and node values are built by vui and torn down by vtm. The Revit helpers do the
 * following: pick the nearest connector or level, fold angles, convert feet to millimetres and
 * back, walk connection graphs for segments, and create and delete insulation. The remaining
 * methods raise module-load exceptions, reset shared static progress and flag fields, and run
 * native exit callbacks guarded by the mte, mth and mtk flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using c;

internal partial class Module1
{
    /// <summary>
    /// Writes the 32-bit value at d into _Ptr; when _Ptr is null nothing is written and d is never
    /// read. In an unchecked context the uint-to-int cast keeps the bit pattern, so 0xFFFFFFFF is
    /// stored as -1, which is the same bits. The a argument is not used.
    /// </summary>
    internal unsafe static void CopyIntIfNotNull(std.aks* a, uint* _Ptr, uint* d)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = (int)(*(uint*)d);
        }
    }

    /// <summary>
    /// Returns the tag pointer unchanged; the two range arguments are ignored, so no range is
    /// inspected.
    /// </summary>
    internal unsafe static std._Really_trivial_ptr_iterator_tag* PassThroughIteratorTag(std._Really_trivial_ptr_iterator_tag* a, std.akx._Grp_t** A_0, std.akx._Grp_t** A_1)
    {
        return a;
    }

    /// <summary>
    /// Identity forward: the caller gets back the same address, and nothing is copied or moved.
    /// </summary>
    internal unsafe static std.alc* ForwardAlcPointer(std.alc* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.all* ForwardAllPointer(std.all* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.akp* ForwardAkpPointer(std.akp* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the first 8 bytes at a as an address and returns it as a byte pointer. Nothing is
    /// checked, so a must point at a slot that already holds a valid address.
    /// </summary>
    internal unsafe static sbyte* GetStringDataPointer(std.amk* a)
    {
        return (sbyte*)*(long*)a;
    }

    /// <summary>
    /// Copies the 8-byte address slot from a into d and returns d, so both then refer to the same
    /// target; the target itself is not duplicated.
    /// </summary>
    internal unsafe static std.amk* CopyPointerValue(std.aml* a, std.amk* d)
    {
        *(long*)d = *(long*)a;
        return d;
    }

    /// <summary>
    /// Delegates to vhg with the same address and returns nothing.
    /// </summary>
    internal unsafe static void ResetBuffer(std.aml* a)
    {
        Module1.vhg(a);
    }

    /// <summary>
    /// Stores the address _Tr in the first 8 bytes of a and returns a, so the caller can keep using
    /// the initialised slot.
    /// </summary>
    internal unsafe static std.akg* StoreTraitsPointer(std.akg* a, std.aki* _Tr)
    {
        *(long*)a = (long)((void*)_Tr);
        return a;
    }

    /// <summary>
    /// Returns a without reading _Right, so nothing is copied from the right-hand operand.
    /// </summary>
    internal unsafe static std.alc* ForwardAllocatorCopy(std.alc* a, std.alc* _Right)
    {
        return a;
    }

    internal unsafe static std.ajv* ForwardAjvPointer(std.ajv* a)
    {
        return a;
    }

    /// <summary>
    /// Reads the stored address from the first 8 bytes of a and returns it typed as a uint pointer.
    /// </summary>
    internal unsafe static uint* ReadUintPointer(std.ajw* a)
    {
        return (uint*)*(long*)a;
    }

    internal unsafe static sbyte* ReadSbytePointer(std.amm* a)
    {
        return (sbyte*)*(long*)a;
    }

    /// <summary>
    /// Overwrites the first 8 bytes of a with _Parg and returns a; _Pvector is ignored.
    /// </summary>
    internal unsafe static std.amk* StoreStringPointer(std.amk* a, sbyte* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    /// <summary>
    /// Reinterprets the address of a itself, without reading memory, so the result points at a's
    /// first slot rather than at what it stores.
    /// </summary>
    internal unsafe static sbyte** CastToSbytePointerPointer(std.amn* a)
    {
        return (sbyte**)a;
    }

    internal unsafe static sbyte** ViewAmnAsStringSlot(std.amn* a)
    {
        return (sbyte**)a;
    }

    /// <summary>
    /// Pure reinterpretation of the address; no fields are read or converted.
    /// </summary>
    internal unsafe static std.amo* CastAmnToAmo(std.amn* a)
    {
        return (std.amo*)a;
    }

    internal unsafe static std.amo* CastAmpToAmo(std.amp* a)
    {
        return (std.amo*)a;
    }

    /// <summary>
    /// Same store as StoreStringPointer but for an amm slot; _Pvector is ignored.
    /// </summary>
    internal unsafe static std.amm* StoreSbytePointer(std.amm* a, sbyte* _Parg, std._Container_base0* _Pvector)
    {
        *(long*)a = (long)_Parg;
        return a;
    }

    internal unsafe static std.amo* ViewAmnAsAmo(std.amn* a)
    {
        return (std.amo*)a;
    }

    internal unsafe static std.fk* CastAmnToFk(std.amn* a)
    {
        return (std.fk*)a;
    }

    /// <summary>
    /// Empty body: the call touches no memory.
    /// </summary>
    internal unsafe static void ReleaseAmn(std.amn* a)
    {
    }

    /// <summary>
    /// Empty body: the range [_First, _Last) is neither read nor written.
    /// </summary>
    internal unsafe static void ConstructRangeNoOp(std.aml* a, sbyte* _First, sbyte* _Last)
    {
    }

    internal unsafe static std.amo* ViewAmpAsAmo(std.amp* a)
    {
        return (std.amo*)a;
    }

    internal unsafe static std.fk* CastAmpToFk(std.amp* a)
    {
        return (std.fk*)a;
    }

    /// <summary>
    /// Passes a, the constant 16 and value to vhw. Any nonzero result raises error_escape through
    /// ThrowRegexError; zero returns normally.
    /// </summary>
    internal unsafe static void ThrowIfRegexStateInvalid(std.akv* a, int value)
    {
        if (Module1.vhw(a, 16, value) != 0)
        {
            Module1.ThrowRegexError(std.regex_constants.error_type.error_escape);
        }
    }

    /// <summary>
    /// Calls vhw with 8 and 3 and gives false only when the result is exactly 3; any other result,
    /// including 0, gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsRegexStateSet(std.akv* a)
    {
        int isSet;
        if (Module1.vhw(a, 8, 3) == 3)
        {
            isSet = 0;
        }
        else
        {
            isSet = 1;
        }
        return isSet != 0;
    }

    /// <summary>
    /// Three-step swap through a temporary: afterwards *_Left holds the old *_Right and the
    /// reverse. If both arguments are the same address, the slot is left unchanged.
    /// </summary>
    internal unsafe static void SwapNodeBases(std._Node_base** _Left, std._Node_base** _Right)
    {
        std._Node_base* a = (std._Node_base*)*(long*)_Left;
        *(long*)_Left = *(long*)_Right;
        *(long*)_Right = (long)a;
    }

    internal unsafe static std.alt* ForwardAltPointer(std.alt* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std._Really_trivial_ptr_iterator_tag* PassThroughUintIterator(std._Really_trivial_ptr_iterator_tag* a, uint** A_0, uint** A_1)
    {
        return a;
    }

    internal unsafe static std.alc* ForwardAllocRef(std.alc* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Empty body: nothing in the range is released and _Al is not used.
    /// </summary>
    internal unsafe static void EmptyRangeDeallocate(sbyte* _First, sbyte* _Last, std.fk* _Al)
    {
    }

    /// <summary>
    /// Reads the stored address from the first 8 bytes of a as a group pointer.
    /// </summary>
    internal unsafe static std.akx._Grp_t* ReadGrpPointer(std.akd* a)
    {
        return (std.akx._Grp_t*)*(long*)a;
    }

    internal unsafe static std._Node_base** ForwardNodeBasePointer(std._Node_base** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Compares the two byte ranges by length first and only then hands the element-wise check to
    /// vjp with _Pred. The two iterator-tag arguments are unused.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool RangeEqualsWithSizeCheck(sbyte* _First1, sbyte* _Last1, sbyte* _First2, sbyte* _Last2, std.akg* _Pred, std.random_access_iterator_tag __unnamed005, std.random_access_iterator_tag __unnamed006)
    {
        // Lengths are byte differences of the end pointers. For example, [p, p+5) against [q, q+4)
        // gives 5 against 4, so false comes back without calling vjp. Two empty ranges both have
        // length 0 and still go to vjp.
        if ((long)_Last1 - (long)_First1 != (long)_Last2 - (long)_First2)
        {
            return false;
        }
        return Module1.vjp(_First1, _Last1, _First2, _Pred);
    }

    /// <summary>
    /// Tests the unsigned byte at _Val: 0 to 127 gives true and 128 to 255 gives false. For
    /// example, 0x41 is true and 0x80 is false. The first argument is ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAsciiByte(sbyte* __unnamed000, byte* _Val)
    {
        int isAscii;
        if (*_Val > 127u)
        {
            isAscii = 0;
        }
        else
        {
            isAscii = 1;
        }
        return isAscii != 0;
    }

    internal unsafe static std.alt* ForwardAltRef(std.alt* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std._Really_trivial_ptr_iterator_tag* PassThroughGrpIterator(std._Really_trivial_ptr_iterator_tag* a, std.akx._Grp_t** A_0, std.akx._Grp_t** A_1)
    {
        return a;
    }

    internal unsafe static void NoOpRangeOperation(sbyte* _First, sbyte* _Last, std.fk* _Al, std.jo tag)
    {
    }

    /// <summary>
    /// Same 0 to 127 rule as IsAsciiByte; the three tag arguments are ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAsciiByteWithTraits(byte* _Val, std.jo __unnamed001, std.bf __unnamed002, std.bf __unnamed003)
    {
        int isAscii;
        if (*_Val > 127u)
        {
            isAscii = 0;
        }
        else
        {
            isAscii = 1;
        }
        return isAscii != 0;
    }

    /// <summary>
    /// Reports ulong.MaxValue as the limit whatever a holds.
    /// </summary>
    internal unsafe static ulong GetMaxElementCount(std.aml* a)
    {
        return ulong.MaxValue;
    }

    internal unsafe static std.fk* ViewAmnAsFk(std.amn* a)
    {
        return (std.fk*)a;
    }

    internal unsafe static std.fk* ViewAmpAsFk(std.amp* a)
    {
        return (std.fk*)a;
    }

    /// <summary>
    /// Stores _Src into the slot at _Dest and returns _Dest, so calls can be chained.
    /// </summary>
    internal unsafe static sbyte** AssignStringPointer(sbyte** _Dest, sbyte* _Src)
    {
        *(long*)_Dest = (long)_Src;
        return _Dest;
    }

    internal unsafe static std._Really_trivial_ptr_iterator_tag* PassThroughSbyteIterator(std._Really_trivial_ptr_iterator_tag* a, sbyte** A_0, sbyte** A_1)
    {
        return a;
    }

    internal unsafe static std._Really_trivial_ptr_iterator_tag* PassThroughSbyteRange(std._Really_trivial_ptr_iterator_tag* a, sbyte** A_0, sbyte** A_1)
    {
        return a;
    }

    /// <summary>
    /// Element access: base address from the first 8 bytes of a plus _Pos times a 32-byte stride.
    /// For example, _Pos 3 gives base + 96. No bounds check is made, so _Pos must be below the
    /// element count.
    /// </summary>
    internal unsafe static std.cf* GetElementAt32(std.rp* a, ulong _Pos)
    {
        return (std.cf*)((long)(_Pos * 32UL) + *(long*)a);
    }

    /// <summary>
    /// True unless the type's category id equals one of four fixed built-in category values.
    /// Category is dereferenced directly, so the type must have one.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsCurveCategoryAllowed(Autodesk.Revit.DB.MEPCurveType curveType)
    {
        return curveType.Category.Id.IntegerValue != -2008020 && curveType.Category.Id.IntegerValue != -2008050 && curveType.Category.Id.IntegerValue != -2008130 && curveType.Category.Id.IntegerValue != -2008132;
    }

    /// <summary>
    /// Asks the six-argument overload for both candidate levels and returns the upper one when it
    /// exists, otherwise the lower one. The result is null when neither is found.
    /// </summary>
    internal static Autodesk.Revit.DB.Level FindNearestLevel(ObriLia.Point3D refPoint, SortedList<double, Autodesk.Revit.DB.Level> levelList)
    {
        Autodesk.Revit.DB.Level upperLevel = null;
        Autodesk.Revit.DB.Level lowerLevel = null;
        double diffLower = 0.0;
        double diffUpper = 0.0;
        // The distances the overload writes into diffUpper and diffLower are not used here; only
        // the two levels matter.
        Module1.FindNearestLevel(refPoint, levelList, ref diffUpper, ref diffLower, ref lowerLevel, ref upperLevel);
        Autodesk.Revit.DB.Level result;
        if (upperLevel != null)
        {
            result = upperLevel;
        }
        else
        {
            result = lowerLevel;
        }
        return result;
    }

    /// <summary>
    /// Linear scan for the connector whose Origin lies closest to refPoint. It returns null for a
    /// null set and also for an empty one, because retConn is never assigned then.
    /// </summary>
    internal static Autodesk.Revit.DB.Connector FindNearestConnector(Autodesk.Revit.DB.ConnectorSet connSet, ObriLia.Point3D refPoint)
    {
        Autodesk.Revit.DB.Connector result;
        if (connSet == null)
        {
            result = null;
        }
        else
        {
            Autodesk.Revit.DB.Connector retConn = null;
            // Point3D is copied into an XYZ so Revit's DistanceTo can be used against each
            // connector origin.
            Autodesk.Revit.DB.XYZ jointPoint = new Autodesk.Revit.DB.XYZ(refPoint.X, refPoint.Y, refPoint.Z);
            double minDist = double.MaxValue;
            foreach (Autodesk.Revit.DB.Connector conn in connSet)
            {
                double tmpDist = conn.Origin.DistanceTo(jointPoint);
                // The comparison is strict, so among connectors at equal distance the first one
                // enumerated is kept.
                if (tmpDist < minDist)
                {
                    retConn = conn;
                    minDist = tmpDist;
                }
            }
            result = retConn;
        }
        return result;
    }

    /// <summary>
    /// Folds the angle between two directions into the range 0 to π/2, so direction sense is
    /// ignored. Parallel and opposite vectors both give 0, and 2π/3 (120°) becomes π − 2π/3 = π/3
    /// (60°).
    /// </summary>
    internal static double AngleBetweenDirections(Autodesk.Revit.DB.XYZ dir1, Autodesk.Revit.DB.XYZ dir2)
    {
        double result = dir1.AngleTo(dir2);
        if (result > 1.5707963267948966)
        {
            result = Math.PI - result;
        }
        return result;
    }

    /// <summary>
    /// Copies exactly 64 bytes from matrix into a with memmove, which also copes with overlapping
    /// buffers, and returns the destination.
    /// </summary>
    [SpecialName]
    internal unsafe static ggp.aoe* CopyMatrix(ggp.aoe* a, ggp.aoe* matrix)
    {
        memmove((void*)a, (void*)matrix, 64UL);
        return a;
    }

    /// <summary>
    /// Same 64-byte memmove copy as CopyMatrix, returning a.
    /// </summary>
    internal unsafe static ggp.aoe* CloneMatrix(ggp.aoe* a, ggp.aoe* m)
    {
        memmove((void*)a, (void*)m, 64UL);
        return a;
    }

    internal static double MaxDoubleValue()
    {
        return double.MaxValue;
    }

    /// <summary>
    /// Multiplies by 304.8 millimetres per foot; for example, 2.0 gives 609.6.
    /// </summary>
    internal static double FeetToMillimeters(double val)
    {
        return val * 304.8;
    }

    /// <summary>
    /// Inverse of FeetToMillimeters: 609.6 gives 2.0, so a round trip returns the input apart from
    /// floating-point rounding.
    /// </summary>
    internal static double MillimetersToFeet(double val)
    {
        return val / 304.8;
    }

    /// <summary>
    /// Walks the connection graph depth first and appends every segment reached; non-segment
    /// elements are only passed through. The type test is exact, so subclasses of the segment type
    /// are recursed into rather than added. Each connected element is visited once, so cycles end
    /// and a segment reached by two paths is added once.
    /// </summary>
    internal static void CollectConnectedSegments(ObriLia.RevitElement revitEle, List<ObriLia.RevitMEPSegment> retSegments)
    {
        // A fresh visited set is made on every public call, so separate walks share no state. The
        // starting element is not pre-marked.
        Module1.CollectConnectedSegments(revitEle, retSegments, new HashSet<ObriLia.RevitElement>());
    }

    /// <summary>
    /// Recursion depth follows the longest chain of non-segment elements reached, because a segment
    /// ends its branch.
    /// </summary>
    private static void CollectConnectedSegments(ObriLia.RevitElement revitEle, List<ObriLia.RevitMEPSegment> retSegments, HashSet<ObriLia.RevitElement> visited)
    {
        if (revitEle != null)
        {
            foreach (KeyValuePair<int, ObriLia.RevitElement> elem in revitEle.ConnectedElements)
            {
                ObriLia.RevitElement rElem = elem.Value;
                // Because the starting element is not in the set, a neighbour that leads back to
                // it makes it handled like any other element the first time it is reached.
                if (!visited.Add(rElem))
                {
                    continue;
                }
                // Recursion stops at a segment: its own connected elements are not followed from
                // this point.
                if (rElem.GetType() == typeof(ObriLia.RevitMEPSegment))
                {
                    retSegments.Add(rElem as ObriLia.RevitMEPSegment);
                }
                else
                {
                    Module1.CollectConnectedSegments(rElem, retSegments, visited);
                }
            }
        }
    }

    /// <summary>
    /// Calls vok on the same address viewed as an apy and returns a for chaining.
    /// </summary>
    internal unsafe static std.apn* ResetApnNode(std.apn* a)
    {
        Module1.vok((std.apy*)a);
        return a;
    }

    /// <summary>
    /// Address 32 bytes past the node whose address is stored in a's first slot; the node itself is
    /// not read.
    /// </summary>
    internal unsafe static std.apo* GetApnHeadPointer(std.apn* a)
    {
        return (std.apo*)(*(long*)a + 32L);
    }

    /// <summary>
    /// Compares the stored addresses, not the objects they point at. Two wrappers referring to the
    /// same node differ only if their slots differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool PointersDiffer(std.ape* a, std.ape* _Right)
    {
        return *(long*)a != *(long*)_Right;
    }

    /// <summary>
    /// Exact negation of PointersDiffer on the same two slots.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool PointersEqual(std.ape* a, std.ape* _Right)
    {
        return *(long*)a == *(long*)_Right;
    }

    /// <summary>
    /// Copies a's stored address into d and returns d; no node is duplicated.
    /// </summary>
    internal unsafe static std.apn* CopyApnPointer(std.app* a, std.apn* d)
    {
        *(long*)d = *(long*)a;
        return d;
    }

    /// <summary>
    /// Reads a's first slot as a ClashDatabase pointer; ownership is not transferred.
    /// </summary>
    internal unsafe static LannoTro.ClashDatabase* GetClashDatabasePointer(std.apq* a)
    {
        return (LannoTro.ClashDatabase*)*(long*)a;
    }

    internal unsafe static ZenvaTo.BroadPhaseInterface* GetBroadPhasePointer(std.apr* a)
    {
        return (ZenvaTo.BroadPhaseInterface*)*(long*)a;
    }

    /// <summary>
    /// Address of the int at byte offset 28 inside the object whose address a stores.
    /// </summary>
    internal unsafe static int* GetIntFieldAt28(std.bb* a)
    {
        return (int*)(*(long*)a + 28L);
    }

    /// <summary>
    /// Same base-plus-stride access as GetElementAt32 with a 16-byte stride: _Pos 2 gives base +
    /// 32.
    /// </summary>
    internal unsafe static std.sb* GetSbElementAt(std.us* a, ulong _Pos)
    {
        return (std.sb*)((long)(_Pos * 16UL) + *(long*)a);
    }

    internal unsafe static std.sb* ViewSbElementAt(std.us* a, ulong _Pos)
    {
        return (std.sb*)((long)(_Pos * 16UL) + *(long*)a);
    }

    /// <summary>
    /// 16-byte stride again, over a different base type; like the others it has no bounds check.
    /// </summary>
    internal unsafe static std.sc* GetScElementAt(std.ur* a, ulong _Pos)
    {
        return (std.sc*)((long)(_Pos * 16UL) + *(long*)a);
    }

    internal unsafe static std.sc* ViewScElementAt(std.ur* a, ulong _Pos)
    {
        return (std.sc*)((long)(_Pos * 16UL) + *(long*)a);
    }

    /// <summary>
    /// 8-byte stride, one double per step: _Pos 5 gives base + 40.
    /// </summary>
    internal unsafe static double* GetDoubleElementAt(std.rr* a, ulong _Pos)
    {
        return (double*)((long)(_Pos * 8UL) + *(long*)a);
    }

    /// <summary>
    /// 4-byte stride, one int per step: _Pos 5 gives base + 20.
    /// </summary>
    internal unsafe static int* GetIntElementAt(std.rq* a, ulong _Pos)
    {
        return (int*)((long)(_Pos * 4UL) + *(long*)a);
    }

    internal unsafe static std.apo* ForwardApoPointer(std.apo* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Reads the stored node address out of a's first slot.
    /// </summary>
    internal unsafe static std.apz* ReadApzFromApy(std.apy* a)
    {
        return (std.apz*)*(long*)a;
    }

    internal unsafe static std.apo* GetApnHeadField(std.apn* a)
    {
        return (std.apo*)(*(long*)a + 32L);
    }

    /// <summary>
    /// Stores _Pnode into a's first slot and returns a; _Plist is ignored, so no owning container
    /// is recorded.
    /// </summary>
    internal unsafe static std.apn* InitApnNode(std.apn* a, std.apz* _Pnode, std.aqa* _Plist)
    {
        *(long*)a = (long)((void*)_Pnode);
        return a;
    }

    internal unsafe static std.ape* ResetApeNode(std.ape* a)
    {
        Module1.vok((std.apy*)a);
        return a;
    }

    internal unsafe static std.apz** CastAqbToApzPointer(std.aqb* a)
    {
        return (std.apz**)a;
    }

    internal unsafe static std.aqa* CastAqbToAqa(std.aqb* a)
    {
        return (std.aqa*)a;
    }

    internal unsafe static std.pc* CastAqbToPc(std.aqb* a)
    {
        return (std.pc*)a;
    }

    /// <summary>
    /// Releases the block whose address sits in a's first slot, the slot InitializeHeadPointer
    /// fills, passing mya a count of 1 and an element size of 80.
    /// </summary>
    internal unsafe static void DeallocateNodes(std.aqb* a)
    {
        Module1.mya((void*)*(long*)a, 1UL, 80UL);
    }

    internal unsafe static std.apz** ReadApzFromApp(std.app* a)
    {
        return (std.apz**)*(long*)a;
    }

    /// <summary>
    /// Stores the result of vqr for _Keyval into d's slot and returns d.
    /// </summary>
    internal unsafe static std.apn* BuildApnFromKeyValue(std.app* a, std.apn* d, std.cf* _Keyval)
    {
        *(long*)d = (long)Module1.vqr(a, _Keyval);
        return d;
    }

    internal unsafe static LannoTro.ClashDatabase* GetClashDatabaseFromAqc(std.aqc* a)
    {
        return (LannoTro.ClashDatabase*)*(long*)a;
    }

    internal unsafe static ZenvaTo.BroadPhaseInterface* GetBroadPhaseFromAqd(std.aqd* a)
    {
        return (ZenvaTo.BroadPhaseInterface*)*(long*)a;
    }

    internal unsafe static std.aqf* CastAqeToAqf(std.aqe* a)
    {
        return (std.aqf*)a;
    }

    internal unsafe static std.pc* CastAqeToPc(std.aqe* a)
    {
        return (std.pc*)a;
    }

    internal unsafe static std.aqa* CastAqfToAqa(std.aqf* a)
    {
        return (std.aqa*)a;
    }

    internal unsafe static std.apo* GetApeHeadPointer(std.ape* a)
    {
        return (std.apo*)(*(long*)a + 32L);
    }

    internal unsafe static std.ape* InitApeNode(std.ape* a, std.apz* _Pnode, std.aqa* _Plist)
    {
        *(long*)a = (long)((void*)_Pnode);
        return a;
    }

    internal unsafe static std.apz** ViewAqbAsApzPointer(std.aqb* a)
    {
        return (std.apz**)a;
    }

    /// <summary>
    /// Releases one 80-byte node at _Pnode; a is not used.
    /// </summary>
    internal unsafe static void DeallocateSingleNode(std.aqb* a, std.apz* _Pnode)
    {
        Module1.mya((void*)_Pnode, 1UL, 80UL);
    }

    internal unsafe static std.apz** CastNodeToApzPointer(std.apz* _Pnode)
    {
        return (std.apz**)_Pnode;
    }

    /// <summary>
    /// Reinterprets the node value address; a is ignored.
    /// </summary>
    internal unsafe static std.cf* CastApoToCf(std.app* a, std.apo* _Val)
    {
        return (std.cf*)_Val;
    }

    internal unsafe static std.apy* InitApyNode(std.apy* a, std.apz* _Pnode, std.aqa* _Plist)
    {
        *(long*)a = (long)((void*)_Pnode);
        return a;
    }

    internal unsafe static std.apz** ViewNodeAsApzPointer(std.apz* _Pnode)
    {
        return (std.apz**)_Pnode;
    }

    /// <summary>
    /// Releases _Count elements of 80 bytes at _Ptr, the same element size AllocateNodeArray passes
    /// to mxz.
    /// </summary>
    internal unsafe static void DeallocateNodeArray(std.aqg* a, std.apz* _Ptr, ulong _Count)
    {
        Module1.mya((void*)_Ptr, _Count, 80UL);
    }

    internal unsafe static std.aqa* ViewAqbAsAqa(std.aqb* a)
    {
        return (std.aqa*)a;
    }

    internal unsafe static std.aqg* CastAqbToAqg(std.aqb* a)
    {
        return (std.aqg*)a;
    }

    /// <summary>
    /// Overwrites a's first slot with the address vpo returns for a.
    /// </summary>
    internal unsafe static void InitializeHeadPointer(std.aqb* a)
    {
        *(long*)a = (long)Module1.vpo(a);
    }

    internal unsafe static std.aqf* ViewAqeAsAqf(std.aqe* a)
    {
        return (std.aqf*)a;
    }

    internal unsafe static std.aqa* ViewAqfAsAqa(std.aqf* a)
    {
        return (std.aqa*)a;
    }

    internal unsafe static std.aqg* CastAqfToAqg(std.aqf* a)
    {
        return (std.aqg*)a;
    }

    internal unsafe static void DeallocateNodeRange(std.aqh* a, std.apz* _Ptr, ulong _Count)
    {
        Module1.mya((void*)_Ptr, _Count, 80UL);
    }

    /// <summary>
    /// Address of the pointer field at byte offset 8 of the node whose address a stores.
    /// </summary>
    internal unsafe static std.apz** GetApzNextLink(std.app* a)
    {
        return (std.apz**)(*(long*)a + 8L);
    }

    /// <summary>
    /// Address of the pointer field at byte offset 16 of that same node.
    /// </summary>
    internal unsafe static std.apz** GetApzPrevLink(std.app* a)
    {
        return (std.apz**)(*(long*)a + 16L);
    }

    /// <summary>
    /// Requests _Count elements of 80 bytes from mxz with its flag set to true; the element size
    /// matches the release helpers.
    /// </summary>
    internal unsafe static std.apz* AllocateNodeArray(std.aqg* a, ulong _Count)
    {
        return (std.apz*)Module1.mxz(_Count, 80UL, true);
    }

    internal unsafe static std.apz* AllocateNodeBlock(std.aqh* a, ulong _Count)
    {
        return (std.apz*)Module1.mxz(_Count, 80UL, true);
    }

    internal unsafe static std.apq* ForwardClashDatabasePointer(std.apq* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.apr* ForwardBroadPhasePointer(std.apr* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.NullableWrapper* ForwardCqPointer(std.NullableWrapper* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.cp* ForwardCpPointer(std.cp* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.apo* ForwardApoRef(std.apo* _Val)
    {
        return _Val;
    }

    internal unsafe static std.apz** ForwardApzPointerPointer(std.apz** _Val)
    {
        return _Val;
    }

    internal unsafe static void EmptyDeallocateSlot(std.aqg* a, std.apz** _Ptr)
    {
    }

    internal unsafe static std.cf* ViewApoAsCf(std.apo* _Val)
    {
        return (std.cf*)_Val;
    }

    /// <summary>
    /// Same temporary-based swap as SwapNodeBases, applied to ClashDatabase pointers; ownership
    /// moves with the addresses.
    /// </summary>
    internal unsafe static void SwapClashDatabases(LannoTro.ClashDatabase** _Left, LannoTro.ClashDatabase** _Right)
    {
        LannoTro.ClashDatabase* a = (LannoTro.ClashDatabase*)*(long*)_Left;
        *(long*)_Left = *(long*)_Right;
        *(long*)_Right = (long)a;
    }

    internal unsafe static void SwapBroadPhaseInterfaces(ZenvaTo.BroadPhaseInterface** _Left, ZenvaTo.BroadPhaseInterface** _Right)
    {
        ZenvaTo.BroadPhaseInterface* a = (ZenvaTo.BroadPhaseInterface*)*(long*)_Left;
        *(long*)_Left = *(long*)_Right;
        *(long*)_Right = (long)a;
    }

    /// <summary>
    /// Tears down the value at _Ptr through vtm without releasing its storage; a is not used.
    /// </summary>
    internal unsafe static void DestroyNodeValue(std.aqg* a, std.apo* _Ptr)
    {
        Module1.vtm(_Ptr);
    }

    /// <summary>
    /// Copies the node address from d into _Ptr only when _Ptr is non-null; otherwise d is never
    /// read.
    /// </summary>
    internal unsafe static void CopyNodePointerIfNotNull(std.aqg* a, std.apz** _Ptr, std.apz** d)
    {
        if (_Ptr != null)
        {
            *(long*)_Ptr = *(long*)d;
        }
    }

    /// <summary>
    /// True only when oss returns a negative value, so equal keys give false in both directions.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsKeyLessThan(std.app* a, std.cf* _Left, std.cf* _Right)
    {
        return Module1.oss(_Left, _Right) < 0;
    }

    internal unsafe static std.pc* ViewAqbAsPc(std.aqb* a)
    {
        return (std.pc*)a;
    }

    internal unsafe static std.pc* ViewAqeAsPc(std.aqe* a)
    {
        return (std.pc*)a;
    }

    internal unsafe static std.apq* ForwardApqPointer(std.apq* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.apm* ForwardApmPointer(std.apm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// True only for a value inside the double range that is not NaN, so infinities and NaN both
    /// give false. number != number holds only for NaN.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsFiniteValue(double* value)
    {
        double number = *value;
        int isFinite;
        // For example, 1.5 passes both checks and gives true, while positive infinity is above
        // MaxValue and gives false without reaching the NaN test.
        if (double.MinValue <= number && number <= double.MaxValue)
        {
            int isNaN;
            if (number != number)
            {
                isNaN = 1;
            }
            else
            {
                isNaN = 0;
            }
            isFinite = (isNaN == 0) ? 1 : 0;
        }
        else
        {
            isFinite = 0;
        }
        return isFinite != 0;
    }

    internal unsafe static void ReleaseNodeSlot(std.aqh* _Al, std.apz** _Ptr)
    {
    }

    internal unsafe static LannoTro.ClashDatabase** ForwardClashDatabasePointerPointer(LannoTro.ClashDatabase** _Arg)
    {
        return _Arg;
    }

    internal unsafe static ZenvaTo.BroadPhaseInterface** ForwardBroadPhasePointerPointer(ZenvaTo.BroadPhaseInterface** _Arg)
    {
        return _Arg;
    }

    internal unsafe static void ReleaseNodeValue(std.aqh* _Al, std.apo* _Ptr)
    {
        Module1.vtm(_Ptr);
    }

    internal unsafe static std.apz** ForwardNodeSlotPointer(std.apz** _Arg)
    {
        return _Arg;
    }

    internal unsafe static void CopyNodeSlotIfNotNull(std.aqh* _Al, std.apz** _Ptr, std.apz** a)
    {
        if (_Ptr != null)
        {
            *(long*)_Ptr = *(long*)a;
        }
    }

    /// <summary>
    /// Runs vmj on the object, then frees its 48 bytes only if bit 0 of flags is set. With flags 0
    /// the object is torn down but its memory stays allocated. The same pointer is returned either
    /// way.
    /// </summary>
    internal unsafe static void* FreeClashDatabase(LannoTro.ClashDatabase* a, uint flags)
    {
        Module1.vmj(a);
        if ((flags & 1U) != 0U)
        {
            Module1.delete((void*)a, 48UL);
        }
        return (void*)a;
    }

    internal unsafe static std.aqg* ForwardAqgPointer(std.aqg* a)
    {
        return a;
    }

    internal unsafe static std.aqh* ForwardAqhPointer(std.aqh* a)
    {
        return a;
    }

    /// <summary>
    /// Returns true when the value is not inside [MinValue, MaxValue]. That holds for both
    /// infinities and for NaN, since every comparison with NaN is false; finite values give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsWithinDoubleRange(double* value)
    {
        double number = *value;
        int isOutside;
        if (double.MinValue <= number && number <= double.MaxValue)
        {
            isOutside = 0;
        }
        else
        {
            isOutside = 1;
        }
        return isOutside != 0;
    }

    /// <summary>
    /// Self-inequality is true only for NaN, so infinities and all finite values give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsNaNDouble(double* value)
    {
        double number = *value;
        int isNaN;
        if (number != number)
        {
            isNaN = 1;
        }
        else
        {
            isNaN = 0;
        }
        return isNaN != 0;
    }

    internal unsafe static void NoOpReleaseNodeSlot(std.aqh* a, std.apz** _Ptr)
    {
    }

    /// <summary>
    /// Same as DestroyNodeValue: the value is torn down by vtm and its storage is kept.
    /// </summary>
    internal unsafe static void DestroyNodeContent(std.aqh* a, std.apo* _Ptr)
    {
        Module1.vtm(_Ptr);
    }

    internal unsafe static void AssignNodeSlotIfNotNull(std.aqh* a, std.apz** _Ptr, std.apz** d)
    {
        if (_Ptr != null)
        {
            *(long*)_Ptr = *(long*)d;
        }
    }

    /// <summary>
    /// Same pattern as FreeClashDatabase, but teardown goes through vtm; bit 0 of flags decides
    /// whether the 48 bytes are freed.
    /// </summary>
    internal unsafe static void* FreeNodeValue(std.apo* a, uint flags)
    {
        Module1.vtm(a);
        if ((flags & 1U) != 0U)
        {
            Module1.delete((void*)a, 48UL);
        }
        return (void*)a;
    }

    /// <summary>
    /// Calls vtt on the same address viewed as an apy and returns a.
    /// </summary>
    internal unsafe static std.apn* ResetApnSubtree(std.apn* a)
    {
        Module1.vtt((std.apy*)a);
        return a;
    }

    internal unsafe static void ReleaseNodeStorage(std.aqb* a, std.apz* _Pnode)
    {
        Module1.mya((void*)_Pnode, 1UL, 80UL);
    }

    internal unsafe static std.ape* ResetApeSubtree(std.ape* a)
    {
        Module1.vtt((std.apy*)a);
        return a;
    }

    /// <summary>
    /// Builds a value at _Ptr from d through vui; a null _Ptr skips construction entirely.
    /// </summary>
    internal unsafe static void ConstructNodeValue(std.aqg* a, std.apo* _Ptr, std.apm* d)
    {
        if (_Ptr != null)
        {
            Module1.vui(_Ptr, d);
        }
    }

    internal unsafe static std.apo* ForwardNodeValuePointer(std.apo* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Fixed limit that ignores a; the allocator-side limit helpers below return the same constant.
    /// </summary>
    internal unsafe static ulong MaxMapNodeCount(std.app* a)
    {
        return 230584300921369395UL;
    }

    internal unsafe static ulong MaxAllocatorNodeCount(std.aqg* a, std.NilTag A_0)
    {
        return 230584300921369395UL;
    }

    internal unsafe static std.aqg* ViewAqbAsAqg(std.aqb* a)
    {
        return (std.aqg*)a;
    }

    internal unsafe static std.aqg* ViewAqfAsAqg(std.aqf* a)
    {
        return (std.aqg*)a;
    }

    internal unsafe static ulong MaxBlockCount(std.aqh* _Al)
    {
        return 230584300921369395UL;
    }

    internal unsafe static ulong MaxBlockCapacity(std.aqh* a)
    {
        return 230584300921369395UL;
    }

    internal unsafe static void ConstructNodeSlotValue(std.aqh* _Al, std.apo* _Ptr, std.apm* a)
    {
        if (_Ptr != null)
        {
            Module1.vui(_Ptr, a);
        }
    }

    /// <summary>
    /// Returns _Node unchanged; a and the value pointer are ignored.
    /// </summary>
    internal unsafe static std.apz* ForwardNodeArgument(std.app* a, std.apz* _Node, std.apo* __unnamed001)
    {
        return _Node;
    }

    internal unsafe static std.apn* ForwardApnPointer(std.apn* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.apn* ForwardApnRef(std.apn* _Arg)
    {
        return _Arg;
    }

    internal unsafe static void ConstructNodeValueOptional(std.aqh* a, std.apo* _Ptr, std.apm* d)
    {
        if (_Ptr != null)
        {
            Module1.vui(_Ptr, d);
        }
    }

    internal unsafe static std.apq* ForwardApqRef(std.apq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Collects ids of element types only, not placed instances, in the given category, and copies
    /// them into a new list the caller owns.
    /// </summary>
    internal static List<Autodesk.Revit.DB.ElementId> CollectElementTypeIds(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.BuiltInCategory buildin)
    {
        return new List<Autodesk.Revit.DB.ElementId>(new Autodesk.Revit.DB.FilteredElementCollector(doc).OfCategory(buildin).WhereElementIsElementType().ToElementIds());
    }

    /// <summary>
    /// Reads the insulation text of the curve and, when its leading token differs from usedSize
    /// rounded to one decimal, creates an insulation of the first type found for the curve's
    /// category, then deletes it at once.
    /// </summary>
    internal static void ReplaceInsulationForSize(Autodesk.Revit.DB.MEPCurve newRevCurveElement, double usedSize)
    {
        // Regenerate runs first so that the parameter read next reflects any pending changes to
        // the curve.
        newRevCurveElement.Document.Regenerate();
        string insulationString = string.Empty;
        Autodesk.Revit.DB.Parameter pInsulationString = newRevCurveElement.get_Parameter((Autodesk.Revit.DB.BuiltInParameter)(-1150434));
        if (pInsulationString != null)
        {
            insulationString = pInsulationString.AsString();
        }
        if (!string.IsNullOrEmpty(insulationString))
        {
            // Only the text before the first space is compared. For example, "25 mm" yields "25",
            // and text without a space is compared whole.
            int pos = insulationString.IndexOf(" ");
            string usedIns = (pos != -1) ? insulationString.Substring(0, pos) : insulationString;
            // Math.Round uses round-half-to-even, and Convert.ToString follows the current
            // culture. For example, usedSize 25.04 gives "25", which matches "25" and ends the
            // method with no change.
            string newUsedSize = Convert.ToString(Math.Round(usedSize, 1));
            if (!usedIns.Equals(newUsedSize))
            {
                // The category id is cast to BuiltInCategory to choose between pipe and duct
                // insulation types. Any other category leaves typeElementIds null and nothing more
                // happens.
                Autodesk.Revit.DB.BuiltInCategory category = (Autodesk.Revit.DB.BuiltInCategory)((long)newRevCurveElement.Category.Id.IntegerValue);
                List<Autodesk.Revit.DB.ElementId> typeElementIds = null;
                if (category == Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves || category == Autodesk.Revit.DB.BuiltInCategory.OST_FlexPipeCurves)
                {
                    typeElementIds = Module1.CollectElementTypeIds(newRevCurveElement.Document, Autodesk.Revit.DB.BuiltInCategory.OST_PipeInsulations);
                }
                else if (category == Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves || category == Autodesk.Revit.DB.BuiltInCategory.OST_FlexDuctCurves)
                {
                    typeElementIds = Module1.CollectElementTypeIds(newRevCurveElement.Document, Autodesk.Revit.DB.BuiltInCategory.OST_DuctInsulations);
                }
                if (typeElementIds != null && typeElementIds.Count != 0)
                {
                    if (category == Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves || category == Autodesk.Revit.DB.BuiltInCategory.OST_FlexDuctCurves)
                    {
                        // Uses the first duct insulation type with a fixed thickness. The new
                        // insulation is deleted in the next step, and the return prevents the pipe
                        // branch from running.
                        Autodesk.Revit.DB.Mechanical.DuctInsulation dieleTmp = Autodesk.Revit.DB.Mechanical.DuctInsulation.Create(newRevCurveElement.Document, newRevCurveElement.Id, typeElementIds[0], 0.08202099737532809);
                        newRevCurveElement.Document.Delete(dieleTmp.Id);
                        return;
                    }
                    if (category == Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves || category == Autodesk.Revit.DB.BuiltInCategory.OST_FlexPipeCurves)
                    {
                        // Pipe counterpart: the first pipe insulation type and the same fixed
                        // thickness, followed by the same immediate delete.
                        Autodesk.Revit.DB.Plumbing.PipeInsulation pieleTmp = Autodesk.Revit.DB.Plumbing.PipeInsulation.Create(newRevCurveElement.Document, newRevCurveElement.Id, typeElementIds[0], 0.08202099737532809);
                        newRevCurveElement.Document.Delete(pieleTmp.Id);
                    }
                }
            }
        }
    }

    internal unsafe static void NoOpArcCleanup(ggp.arc* a)
    {
    }

    /// <summary>
    /// Always throws ModuleLoadExceptionHandlerException, carrying both the primary and the nested
    /// exception; it never returns.
    /// </summary>
    internal static void ThrowNestedLoadError(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Always throws ModuleLoadException with the given message.
    /// </summary>
    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadError(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the shared ModuleUninitializer instance so it runs when that
    /// uninitializer fires.
    /// </summary>
    internal static void RegisterUninitializeHandler(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// True only when __scrt_native_dllmain_reason is greater than 1, so the values 0 and 1 give
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        int isSafe;
        if (__scrt_native_dllmain_reason > 1U)
        {
            isSafe = 1;
        }
        else
        {
            isSafe = 0;
        }
        return isSafe != 0;
    }

    /// <summary>
    /// Does no shutdown work and always returns 0. The KeepAlive call has no other effect here, and
    /// cookie is ignored.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int NoOpExitCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Shutdown is needed when vuy() holds and mte is clear. It is also needed when vuz() holds,
    /// mtk is clear and the native startup state is still uninitialized. Either condition alone is
    /// enough.
    /// </summary>
    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsNativeShutdown()
    {
        int needed;
        if ((Module1.vuy() && !Module1.mte) || (Module1.vuz() && !Module1.mtk && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
        {
            needed = 1;
        }
        else
        {
            needed = 0;
        }
        return needed != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsStartupFlagSet()
    {
        return Module1.mtc;
    }

    /// <summary>
    /// The Reset and Clear helpers below each return one shared static field to its starting value
    /// (0, false or Progress.NotStarted) and touch nothing else.
    /// </summary>
    internal static void ResetStartupCounter()
    {
        Module1.LockCount = 0;
    }

    internal static void ResetShutdownCounter()
    {
        Module1.InitialState = 0;
    }

    internal static void ClearPendingFlag()
    {
        Module1.IsInitialized = false;
    }

    internal static void ResetLoadProgress()
    {
        Module1.ParseProgress = Progress.NotStarted;
    }

    internal static void ResetInitProgress()
    {
        Module1.ReadProgress = Progress.NotStarted;
    }

    internal static void ResetUnloadProgress()
    {
        Module1.ScanProgress = Progress.NotStarted;
    }

    internal static void ResetRegisterProgress()
    {
        Module1.WriteProgress = Progress.NotStarted;
    }

    /// <summary>
    /// Passes a and a fixed appdomain failure message to vwa, then calls vvc.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void ReportAppDomainInitFailure(LanguageSupport* a)
    {
        Module1.vwa((arm*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.vvc();
    }

    /// <summary>
    /// Passes a and a fixed unload-registration message to vwa, then registers vvu as an
    /// uninitialize handler through RegisterUninitializeHandler.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReportUnloadRegistrationFailure(LanguageSupport* a)
    {
        Module1.vwa((arm*)a, "The C++ module failed to load during registration for the unload events.\n");
        Module1.RegisterUninitializeHandler(new EventHandler(Module1.vvu));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        Module1._app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears mte. If mth is set, it calls the CRT _cexit, sets the native
    /// startup state back to uninitialized and clears mth. It clears mtk in every case and returns
    /// 0. The cookie is ignored.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int RunNativeShutdown(void* cookie)
    {
        Module1._exit_callback();
        Module1.mte = false;
        // Guarding on mth means a second call skips _cexit once the flag has been cleared.
        if (Module1.mth)
        {
            Module1._cexit();
            Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            Module1.mth = false;
        }
        Module1.mtk = false;
        return 0;
    }
}
