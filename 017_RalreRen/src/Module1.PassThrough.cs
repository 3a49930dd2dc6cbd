/*
 * Gives the Module1 partial class a set of small static helpers over raw pointers into native
 * layouts. Most of them hand back their argument, reinterpret an address as another layout, or
 * read or write the first 8-byte field of an object. Others swap or copy pointer slots and turn
 * element counts into byte counts that cannot overflow 64 bits. The allocation helpers route each
 * request by its byte size to krs, @new or a null result. A smaller group encodes sweep-and-prune
 * values, picks power-of-two bucket capacities and maps mode bits. No helper keeps state of its
 * own, so results depend only on the arguments and the memory they point to.
 */
using System;

using ZenvaTo;
using NativeLayouts;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns the pointer it receives without reading through it, so a null argument comes back as
    /// null.
    /// </summary>
    internal static dw* PassThroughDw(dw* _Val)
    {
        return _Val;
    }

    internal static go* PassThroughGo(go* _Arg)
    {
        return _Arg;
    }

    internal static _Zero_then_variadic_args_t* PassThroughZeroVariadicArgs(_Zero_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }

    internal static float* PassThroughFloat(float* _Arg)
    {
        return _Arg;
    }

    internal static gs* PassThroughGs(gs* _Arg)
    {
        return _Arg;
    }

    internal static sbyte** PassThroughSbytePointerPointer(sbyte** _Val)
    {
        return _Val;
    }

    internal static sbyte** ReturnSbytePointerPointer(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Neither pointer is read, so any pair of addresses is accepted, null included.
    /// </summary>
    internal static void NoOpCmRange(cm** _First, cm** _Last)
    {
    }

    internal static void NoOpHgPointer(hg** _Obj)
    {
    }

    internal static Block64D** PassThroughFcPointer(Block64D** _Arg)
    {
        return _Arg;
    }

    internal static _Ref_count_base** PassThroughRefCountBase(_Ref_count_base** _Arg)
    {
        return _Arg;
    }

    internal static BroadPhaseSap** PassThroughBroadPhaseSap(BroadPhaseSap** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer held in source into the slot at _Obj. Afterwards both slots name the same
    /// block, and nothing is freed or duplicated.
    /// </summary>
    internal static void CopyFwPointer(Blob132Size80** _Obj, Blob132Size80** source)
    {
        *_Obj = *source;
    }

    internal static Block24O** PassThroughDsPointer(Block24O** _Arg)
    {
        return _Arg;
    }

    internal static hg** PassThroughHgPointer(hg** _Val)
    {
        return _Val;
    }

    internal static hg** ReturnHgPointer(hg** _Arg)
    {
        return _Arg;
    }

    internal static void NoOpFwPointer(Blob132Size80** _Obj)
    {
    }

    /// <summary>
    /// The allocator argument is not used. The work goes to ksk with _Ptr and a zero value.
    /// </summary>
    internal static void ResetAllocation(gr* allocator, fa* _Ptr)
    {
        ksk(_Ptr, 0u);
    }

    /// <summary>
    /// Reads the old pointer before overwriting the slot, so the caller gets back what was stored.
    /// Doing the write first would lose it. The new value arrives as void** and is cast on the way
    /// in.
    /// </summary>
    internal static Blob132Size80* ExchangeFwPointer(Blob132Size80** _Val, void** _New_val)
    {
        Blob132Size80* previous = *_Val;
        *_Val = (Blob132Size80*)*_New_val;
        return previous;
    }

    internal static Record16Bytes78* PassThroughIz(Record16Bytes78* _Val)
    {
        return _Val;
    }

    internal static Record16Bytes78* ReturnIzPointer(Record16Bytes78* _Val)
    {
        return _Val;
    }

    internal static hh* PassThroughHh(hh* _Val)
    {
        return _Val;
    }

    internal static Record16Bytes91* PassThroughFx(Record16Bytes91* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Converts an element count to bytes at 80 bytes per element. The limit is the largest count
    /// whose product still fits in ulong: 230584300921369395 × 80 = 18446744073709551600, just
    /// under 2^64. Larger counts reach jzl before the multiply.
    /// </summary>
    internal static ulong ByteSizeFor80(ulong _Count)
    {
        if (_Count > 230584300921369395ul)
        {
            jzl();
        }
        return _Count * 80ul;
    }

    /// <summary>
    /// Same guard for 64-byte elements. The limit is 2^58−1, and at the limit the product is
    /// 2^64−64. Example: a count of 3 gives 192.
    /// </summary>
    internal static ulong ByteSizeFor64(ulong _Count)
    {
        if (_Count > 288230376151711743ul)
        {
            jzl();
        }
        return _Count * 64ul;
    }

    /// <summary>
    /// Same guard for 24-byte elements. 768614336404564650 × 24 = 18446744073709551600, the largest
    /// multiple of 24 below 2^64.
    /// </summary>
    internal static ulong ByteSizeFor24(ulong _Count)
    {
        if (_Count > 768614336404564650ul)
        {
            jzl();
        }
        return _Count * 24ul;
    }

    /// <summary>
    /// Passes the same address to kww under two different layout views.
    /// </summary>
    internal static void DestroyFf(ff* self)
    {
        kww((Record16Bytes78*)self, (kw*)self);
    }

    internal static long* AsLongPointerEq(eq* _Val)
    {
        return (long*)_Val;
    }

    internal static dq* PassThroughDq(dq* _Val)
    {
        return _Val;
    }

    internal static kw* CastToKw(Blob028Size16* self)
    {
        return (kw*)self;
    }

    internal static void DestroyEy(Blob028Size16* self)
    {
        kww((Record16Bytes78*)self, (kw*)self);
    }

    internal static ky* CastToKy(it* self)
    {
        return (ky*)self;
    }

    internal static gs* CastToGs(Blob020Size16* self)
    {
        return (gs*)self;
    }

    internal static gr* PassThroughGr(gr* self)
    {
        return self;
    }

    internal static void NoOpDsRange(Block24O* self, dt* first, dt* last)
    {
    }

    /// <summary>
    /// Returns 2^60−1, the count limit also used by AllocateHcBlock and ByteSizeFor16. Any count at
    /// or below it times 16 fits in 64 bits. self is not read.
    /// </summary>
    internal static ulong MaxSizeDs(Block24O* self)
    {
        return 1152921504606846975ul;
    }

    internal static void ReleaseLd(Record16Bytes30* self)
    {
        ktr((ku*)self);
    }

    internal static kw* CastToKwFromLe(le* self)
    {
        return (kw*)self;
    }

    /// <summary>
    /// Returns 2^58−1, the same limit AllocateKwBlock checks before multiplying by 64.
    /// </summary>
    internal static ulong MaxSizeEy(Blob028Size16* self)
    {
        return 288230376151711743ul;
    }

    /// <summary>
    /// Reinterprets the first 4 bytes of self as a float and returns them by value.
    /// </summary>
    internal static float ReadFloat(fd* self)
    {
        return *(float*)self;
    }

    /// <summary>
    /// Returns a fixed limit with 329406144173384850 × 56 = 2^64−16, the largest multiple of 56
    /// that fits in ulong.
    /// </summary>
    internal static ulong MaxSizeGp(gp* self)
    {
        return 329406144173384850ul;
    }

    internal static gs* CastToGsFromIu(iu* self)
    {
        return (gs*)self;
    }

    internal static hc* CastToHc(Block24O* self)
    {
        return (hc*)self;
    }

    internal static ulong MaxSizeHc(hc* allocator)
    {
        return 1152921504606846975ul;
    }

    /// <summary>
    /// The guard's first 8 bytes hold the address stored by InitClearGuard. A nonzero value is
    /// handed to kvb as a raw number. Zero means nothing is stored, and kvb is skipped.
    /// </summary>
    internal static void ClearGuardRelease(fd._Clear_guard* guard)
    {
        ulong target = *(ulong*)guard;
        if (target != 0ul)
        {
            kvb(target);
        }
    }

    /// <summary>
    /// Arms the guard by writing the target address into its first field. ClearGuardRelease later
    /// passes that value to kvb unless it has been set to zero.
    /// </summary>
    internal static fd._Clear_guard* InitClearGuard(fd._Clear_guard* guard, fd* _Target_)
    {
        *(fd**)guard = _Target_;
        return guard;
    }

    /// <summary>
    /// Dereferences the first field of self and adds 16 bytes to that stored pointer, not to self.
    /// A null field yields address 16.
    /// </summary>
    internal static es* OffsetCmBy16(cm* self)
    {
        return (es*)(*(byte**)self + 16);
    }

    /// <summary>
    /// Compares only the first 8 bytes of the two objects as 64-bit integers. IsHiEqual is the
    /// exact complement.
    /// </summary>
    internal static bool IsHiNotEqual(hi* self, hi* _Right)
    {
        return *(long*)self != *(long*)_Right;
    }

    internal static bool IsHiEqual(hi* self, hi* _Right)
    {
        return *(long*)self == *(long*)_Right;
    }

    internal static es* OffsetHiBy16(hi* self)
    {
        return (es*)(*(byte**)self + 16);
    }

    internal static kw* CastToKwAlt(Blob028Size16* self)
    {
        return (kw*)self;
    }

    /// <summary>
    /// Returns 2^58−1, matching the 64-byte bound in AllocateKwBlock.
    /// </summary>
    internal static ulong MaxSizeKw(kw* allocator)
    {
        return 288230376151711743ul;
    }

    internal static ulong MaxSizeGm(gm* self)
    {
        // Returns 2^61−1, and 2^61−1 × 8 = 2^64−8, the same count bound AllocateSapPointBlock
        // applies.
        return 2305843009213693951ul;
    }

    internal static float* CastToFloatPointer(fd* self)
    {
        return (float*)self;
    }

    internal static ic* CastToIc(gp* self)
    {
        return (ic*)self;
    }

    internal static ulong MaxSizeIc(ic* allocator)
    {
        return 329406144173384850ul;
    }

    internal static hc* CastToHcFromHr(hr* self)
    {
        return (hc*)self;
    }

    internal static kw* CastToKwFromLeAlt(le* self)
    {
        return (kw*)self;
    }

    internal static ib* CastToIb(ia* self)
    {
        return (ib*)self;
    }

    internal static ulong MaxSizeIb(ib* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static ic* CastToIcFromIe(ie* self)
    {
        return (ic*)self;
    }

    internal static float* CastToFloatPointerGn(Record4Bytes106* self)
    {
        return (float*)self;
    }

    internal static void NoOpHh(hh* self)
    {
    }

    /// <summary>
    /// self is ignored. Only the two 64-bit keys are compared.
    /// </summary>
    internal static bool IsLongNotEqual(Record4Bytes106* self, long* _Keyval1, long* _Keyval2)
    {
        return *_Keyval1 != *_Keyval2;
    }

    /// <summary>
    /// other is never read, so nothing is copied and self comes back unchanged.
    /// </summary>
    internal static ib* PassThroughIb(ib* self, go* other)
    {
        return self;
    }

    /// <summary>
    /// Reads the count through the pointer and delegates. The overflow check and the size-based
    /// routing both happen in AllocateHcBlock.
    /// </summary>
    internal static dt* AllocateHcFromCount(hc* _Al, ulong* _Count)
    {
        return AllocateHcBlock(_Al, *_Count);
    }

    internal static dt* DereferenceDtIterator(dt** _It)
    {
        return *_It;
    }

    internal static Blob031Size8* PassThroughIy(Blob031Size8* _Arg)
    {
        return _Arg;
    }

    internal static bool* PassThroughBoolPointer(bool* _Arg)
    {
        return _Arg;
    }

    internal static long* AsLongPointerEs(es* _Val)
    {
        return (long*)_Val;
    }

    internal static fu** PassThroughFuPointer(fu** _Val)
    {
        return _Val;
    }

    internal static fu** ReturnFuPointer(fu** _Arg)
    {
        return _Arg;
    }

    internal static dq* CastToDq(fa* _Val)
    {
        return (dq*)_Val;
    }

    internal static Blob132Size80** ReturnFwPointer(Blob132Size80** _Arg)
    {
        return _Arg;
    }

    internal static bool* ReturnBoolPointer(bool* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores _This_arg in the first 8 bytes of self and returns self. DereferenceKi reads the same
    /// field back.
    /// </summary>
    internal static Block8F* InitKiFromDq(Block8F* self, dq* _This_arg)
    {
        *(dq**)self = _This_arg;
        return self;
    }

    internal static piecewise_construct_t* PassThroughPiecewiseConstruct(piecewise_construct_t* _Arg)
    {
        return _Arg;
    }

    internal static Block8F* PassThroughKi(Block8F* _Arg)
    {
        return _Arg;
    }

    internal static CopyAssignHelper* PassThroughDp(CopyAssignHelper* _Arg)
    {
        return _Arg;
    }

    internal static void CopyFwPointerAlt(Blob132Size80** _Obj, Blob132Size80** source)
    {
        *_Obj = *source;
    }

    internal static Blob132Size80** ReturnFwPointerAlt(Blob132Size80** _Arg)
    {
        return _Arg;
    }

    internal static sbyte* AllocateBytesFromCount(he* _Al, ulong* _Count)
    {
        ulong byteCount = *_Count;
        void* block;
        if (byteCount >= 4096ul)
        {
            block = krs(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            block = null;
        }
        return (sbyte*)block;
    }

    internal static sbyte** ReturnSbytePointerPointerAlt(sbyte** _Arg)
    {
        return _Arg;
    }

    internal static cm* PassThroughCm(cm* _Arg)
    {
        return _Arg;
    }

    internal static Blob132Size80** PassThroughFwPointer(Blob132Size80** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same read-then-overwrite order as ExchangeFwPointer, so the previous hg pointer is returned.
    /// </summary>
    internal static hg* ExchangeHgPointer(hg** _Val, void** _New_val)
    {
        hg* previous = *_Val;
        *_Val = (hg*)*_New_val;
        return previous;
    }

    internal static void NoOpImPointer(Blob119Size64** _Obj)
    {
    }

    internal static Blob119Size64* ExchangeImPointer(Blob119Size64** _Val, void** _New_val)
    {
        Blob119Size64* previous = *_Val;
        *_Val = (Blob119Size64*)*_New_val;
        return previous;
    }

    internal static void CopyHgPointer(hg** _Obj, hg** source)
    {
        *_Obj = *source;
    }

    /// <summary>
    /// other is not read, so no fields move; the call only returns self.
    /// </summary>
    internal static gu* AssignGu(gu* self, gu* other)
    {
        return self;
    }

    internal static ln* CastToLn(kd* self)
    {
        return (ln*)self;
    }

    internal static bool IsLongEqual(ln* self, long* _Left, long* _Right)
    {
        return *_Left == *_Right;
    }

    internal static dt* AllocateHcBlock(hc* allocator, ulong _Count)
    {
        if (_Count > 1152921504606846975ul)
        {
            jzl();
        }
        ulong byteCount = _Count * 16ul;
        void* block;
        if (byteCount >= 4096ul)
        {
            block = krs(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            block = null;
        }
        return (dt*)block;
    }

    internal static sbyte* AllocateBytes(he* allocator, ulong _Count)
    {
        void* block;
        if (_Count >= 4096ul)
        {
            block = krs(_Count);
        }
        else if (_Count != 0ul)
        {
            block = @new(_Count);
        }
        else
        {
            block = null;
        }
        return (sbyte*)block;
    }

    internal static Blob119Size64* AllocateKwBlock(kw* allocator, ulong _Count)
    {
        if (_Count > 288230376151711743ul)
        {
            jzl();
        }
        ulong byteCount = _Count * 64ul;
        void* block;
        if (byteCount >= 4096ul)
        {
            block = krs(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            block = null;
        }
        return (Blob119Size64*)block;
    }

    internal static dt* PassThroughDt(dt* _Val)
    {
        return _Val;
    }

    internal static Blob119Size64** ReturnImPointer(Blob119Size64** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The allocator is unused. keq receives the destination and the source object.
    /// </summary>
    internal static void ConstructDq(kw* allocator, dq* _Ptr, dq* source)
    {
        keq(_Ptr, source);
    }

    internal static void CopyImPointer(Blob119Size64** _Obj, Blob119Size64** source)
    {
        *_Obj = *source;
    }

    internal static Blob119Size64** ReturnImPointerAlt(Blob119Size64** _Arg)
    {
        return _Arg;
    }

    internal static er* PassThroughEr(er* _Arg)
    {
        return _Arg;
    }

    internal static void ConstructEs(ic* allocator, es* _Ptr, eq* source)
    {
        kyo(_Ptr, source);
    }

    /// <summary>
    /// exactArgs is passed by value and never read. The store is the same as in InitKiFromDq.
    /// </summary>
    internal static Block8F* InitKiFromDqExact(Block8F* self, _Exact_args_t exactArgs, dq* _This_arg)
    {
        *(dq**)self = _This_arg;
        return self;
    }

    internal static Blob132Size80** ReturnFwPointerThird(Blob132Size80** _Arg)
    {
        return _Arg;
    }

    internal static cm* PassThroughCmAlt(cm* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// The allocator is not used. delete is given a fixed size of 64, the byte size of a single
    /// element as AllocateKwBlock sizes it.
    /// </summary>
    internal static void DeallocateIm(kw* _Al, Blob119Size64* _Ptr)
    {
        delete(_Ptr, 64ul);
    }

    internal static hg** ReturnHgPointerAlt(hg** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// 16-byte version of the count guard, with limit 2^60−1. Example: 10 elements give 160 bytes.
    /// </summary>
    internal static ulong ByteSizeFor16(ulong _Count)
    {
        if (_Count > 1152921504606846975ul)
        {
            jzl();
        }
        return _Count * 16ul;
    }

    internal static ulong PassThroughCount(ulong _Count)
    {
        return _Count;
    }

    internal static Blob119Size64** PassThroughImPointer(Blob119Size64** _Val)
    {
        return _Val;
    }

    internal static CopyAssignHelper* PassThroughDpExact(CopyAssignHelper* self, _Exact_args_t exactArgs)
    {
        return self;
    }

    internal static Record8Bytes104* InitLvFromDq(Record8Bytes104* self, dq* _Arg)
    {
        *(dq**)self = _Arg;
        return self;
    }

    /// <summary>
    /// Reads back the dq pointer that InitKiFromDq or InitKiFromDqExact stored in the first field.
    /// </summary>
    internal static dq* DereferenceKi(Block8F* _Tuple)
    {
        return *(dq**)_Tuple;
    }

    /// <summary>
    /// Unlike the void** exchanges, the new value is already typed, so no cast is needed. The old
    /// pointer is still read first.
    /// </summary>
    internal static Blob119Size64* ExchangeIm(Blob119Size64** _Val, Blob119Size64** _New_val)
    {
        Blob119Size64* previous = *_Val;
        *_Val = *_New_val;
        return previous;
    }

    /// <summary>
    /// Hands self to kzd as a kw view, then overwrites self's first 8 bytes with the result. The
    /// same memory serves as both input and output slot.
    /// </summary>
    internal static void AssignKwFromEy(Blob028Size16* self)
    {
        *(long*)self = (long)kzd((kw*)self);
    }

    internal static long* PassThroughLongPointer(long* _Arg)
    {
        return _Arg;
    }

    internal static dq* PassThroughDqAlt(dq* _Arg)
    {
        return _Arg;
    }

    internal static Block8F* PassThroughKiAlt(Block8F* _Arg)
    {
        return _Arg;
    }

    internal static void CopyImPointerAlt(Blob119Size64** _Obj, Blob119Size64** source)
    {
        *_Obj = *source;
    }

    internal static kw* PassThroughKw(kw* self)
    {
        return self;
    }

    internal static Blob119Size64** ReturnImPointerThird(Blob119Size64** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Construction in place: the caller supplies the storage, so _Where is returned as is and size
    /// and the tag are ignored.
    /// </summary>
    internal static void* PlacementNew(ulong size, void* _Where, al.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Returns null whatever iterator is given.
    /// </summary>
    internal static _Container_base0* NullContainerBase(_Iterator_base0* iterator)
    {
        return null;
    }

    /// <summary>
    /// Returns bit 0 of the point's first 32-bit word. A word of 7 gives 1 and a word of 6 gives 0.
    /// </summary>
    internal static uint GetSapPointAxisFlag(SAPPoint* point)
    {
        return (uint)(*(int*)point & 1);
    }

    /// <summary>
    /// Picks the smallest listed capacity strictly greater than num, topping out at 8192. Examples:
    /// 3 gives 4, 4 gives 8, 100 gives 128, 2048 gives 4096, and 5000 gives 8192. Capacity16384 and
    /// Capacity32768 are never produced here.
    /// </summary>
    internal static EnumBucketCapacity BucketCapacityFor(uint num)
    {
        if (num < 4u)
        {
            return EnumBucketCapacity.Capacity4;
        }
        if (num < 8u)
        {
            return EnumBucketCapacity.Capacity8;
        }
        if (num < 16u)
        {
            return EnumBucketCapacity.Capacity16;
        }
        if (num < 32u)
        {
            return EnumBucketCapacity.Capacity32;
        }
        if (num < 64u)
        {
            return EnumBucketCapacity.Capacity64;
        }
        if (num < 128u)
        {
            return EnumBucketCapacity.Capacity128;
        }
        if (num < 256u)
        {
            return EnumBucketCapacity.Capacity256;
        }
        if (num < 512u)
        {
            return EnumBucketCapacity.Capacity512;
        }
        if (num < 1024u)
        {
            return EnumBucketCapacity.Capacity1024;
        }
        if (num < 2048u)
        {
            return EnumBucketCapacity.Capacity2048;
        }
        return num >= 4096u ? EnumBucketCapacity.Capacity8192 : EnumBucketCapacity.Capacity4096;
    }

    internal static void ClearPr(oj* self)
    {
        leb((Record16Bytes98*)self, (pu*)self);
    }

    internal static uint EncodeSapValue(BroadPhaseSap* sap, double* val, int isMax)
    {
        double value = *val;
        // Math.Abs followed by the cast truncates the fraction, so 5.7 becomes 5 and −3.2 becomes
        // 3.
        uint magnitude = (uint)Math.Abs(value);
        // Clamping to 2^30−1 keeps the magnitude in 30 bits, so the later shift and the sign bit
        // never overlap it.
        if (magnitude > 1073741823u)
        {
            magnitude = 1073741823u;
        }
        // Negative values are mirrored, so a larger magnitude gives a smaller code and unsigned
        // order follows numeric order. Example: −3 gives 1073741820 and −1 gives 1073741822.
        if (value < 0d)
        {
            magnitude = 1073741823u - magnitude;
        }
        magnitude = magnitude << 1;
        // The shift frees bit 0, and nonnegative values get bit 31. Every code for a value at or
        // above zero is therefore larger than any code for a negative value.
        uint encoded = value >= 0d ? magnitude | 2147483648u : magnitude;
        // isMax is ORed into bit 0, so only 0 or 1 leaves the other bits intact. Example: 5.7 with
        // isMax 1 goes 5, then 10, then 2147483658, then 2147483659. −3.2 with isMax 0 gives
        // 2147483640.
        return encoded | (uint)isMax;
    }

    /// <summary>
    /// Follows the pointer in self's first field and offsets that address by 28 bytes.
    /// </summary>
    internal static uint* OffsetNl28(Blob051Size8* self)
    {
        return (uint*)(*(byte**)self + 28);
    }

    internal static void ClearPrOk(Blob029Size16* self)
    {
        leb((Record16Bytes98*)self, (pu*)self);
    }

    /// <summary>
    /// source is not read; the 8-byte result is set to zero. CopyEo is the variant that copies
    /// source's first 8 bytes instead.
    /// </summary>
    internal static eo* ZeroEo(fe* source, eo* result)
    {
        *(long*)result = 0L;
        return result;
    }

    internal static eo* CopyEo(fe* source, eo* result)
    {
        *(long*)result = *(long*)source;
        return result;
    }

    /// <summary>
    /// True when the first 8 bytes of self are nonzero, that is when GetSapBox would return a
    /// non-null pointer.
    /// </summary>
    internal static bool IsNonNullEg(eg* self)
    {
        return *(long*)self != 0L;
    }

    /// <summary>
    /// Only node is stored; list is not read. InitNmFromPq does the same for the other layout.
    /// </summary>
    internal static Blob051Size8* InitNlFromPq(Blob051Size8* self, Record32Bytes06* node, Record16Bytes98* list)
    {
        *(Record32Bytes06**)self = node;
        return self;
    }

    internal static sbyte* PassThroughSbyte(sbyte* _Val)
    {
        return _Val;
    }

    internal static Record8Bytes72* CopyNlToNm(Blob051Size8* self, Record8Bytes72* result)
    {
        *(long*)result = *(long*)self;
        return result;
    }

    internal static Record8Bytes72* InitNmFromPq(Record8Bytes72* self, Record32Bytes06* _Pnode, Record16Bytes98* _Plist)
    {
        *(Record32Bytes06**)self = _Pnode;
        return self;
    }

    internal static Record16Bytes98* CastToPr(Blob029Size16* self)
    {
        return (Record16Bytes98*)self;
    }

    internal static Record16Bytes98* CastToPrAlt(Blob029Size16* self)
    {
        return (Record16Bytes98*)self;
    }

    internal static pu* CastToPu(Blob029Size16* self)
    {
        return (pu*)self;
    }

    internal static px* CastToPx(Block24F* self)
    {
        return (px*)self;
    }

    internal static px* CastToPxAlt(Block24F* self)
    {
        return (px*)self;
    }

    internal static int NoPosition()
    {
        return -1;
    }

    /// <summary>
    /// Turns the −1 sentinel from NoPosition into 0 and passes every other value through.
    /// </summary>
    internal static int ReplaceNegativeOneWithZero(int _Meta)
    {
        return _Meta == -1 ? 0 : _Meta;
    }

    internal static bool AreIntsEqual(int _Left, int _Right)
    {
        return _Left == _Right;
    }

    /// <summary>
    /// Goes through byte, so results range from 0 to 255. An sbyte of −1 becomes 255, which keeps
    /// it distinct from the −1 that NoPosition returns.
    /// </summary>
    internal static int SbyteToInt(sbyte _Ch)
    {
        return (byte)_Ch;
    }

    /// <summary>
    /// Keeps only the low 8 bits: 255 becomes −1 and 256 becomes 0.
    /// </summary>
    internal static sbyte IntToSbyte(int _Meta)
    {
        return (sbyte)_Meta;
    }

    internal static bool AreSbytesEqual(sbyte _Left, sbyte _Right)
    {
        return _Left == _Right;
    }

    internal static pu* CastToPuFromPy(py* self)
    {
        return (pu*)self;
    }

    internal static void NoOpPr(Record16Bytes98* self, Record32Bytes06* _Ptr)
    {
    }

    /// <summary>
    /// ler receives self as a pu view, and its result overwrites self's first 8 bytes.
    /// </summary>
    internal static void ResetOk(Blob029Size16* self)
    {
        *(long*)self = (long)ler((pu*)self);
    }

    /// <summary>
    /// Bit 0 clear sets 4, bit 1 clear sets 2, bit 3 set adds 8 and bit 2 set adds 16. Example:
    /// _Mode 9 (bits 0 and 3) gives 0, then 2, then 10.
    /// </summary>
    internal static int ComputeModeFlags(int _Mode)
    {
        int flags = (_Mode & 1) != 0 ? 0 : 4;
        if ((_Mode & 2) == 0)
        {
            flags = flags | 2;
        }
        if ((_Mode & 8) != 0)
        {
            flags = flags | 8;
        }
        if ((_Mode & 4) != 0)
        {
            flags = flags | 16;
        }
        return flags;
    }

    internal static px* CastToPx2(pz* self)
    {
        return (px*)self;
    }

    internal static px* CastToPxAlt2(pz* self)
    {
        return (px*)self;
    }

    /// <summary>
    /// Reads the first 8 bytes of self as a SAPBox pointer. IsNonNullEg tests the same field.
    /// </summary>
    internal static SAPBox* GetSapBox(eg* self)
    {
        return *(SAPBox**)self;
    }

    internal static fv* PassThroughFv(fv* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Compares the pointers stored in the two slots and returns the address of the slot holding
    /// the larger one. On a tie _Left is returned.
    /// </summary>
    internal static sbyte** MaxSbytePointer(sbyte** _Left, sbyte** _Right)
    {
        return *_Left >= *_Right ? _Left : _Right;
    }

    internal static ol* PassThroughOl(ol* _Val)
    {
        return _Val;
    }

    internal static Block24F* PassThroughPp(Block24F* _Val)
    {
        return _Val;
    }

    internal static void NoOpPxRange(px* _Left, px* _Right)
    {
    }

    internal static ulong PassThroughLen(ulong _Len)
    {
        return _Len;
    }

    internal static sbyte* PassThroughSbytePointer(sbyte* _Val)
    {
        return _Val;
    }

    internal static Record16Bytes98* PassThroughPr(Record16Bytes98* _Val)
    {
        return _Val;
    }

    internal static Record16Bytes98* PassThroughPrAlt(Record16Bytes98* _Val)
    {
        return _Val;
    }

    internal static void DeallocatePq32(pu* _Al, Record32Bytes06* _Ptr)
    {
        delete(_Ptr, 32ul);
    }

    /// <summary>
    /// Swaps through a temporary. If both arguments are the same address, the value is left
    /// unchanged.
    /// </summary>
    internal static void SwapSbytes(sbyte* _Left, sbyte* _Right)
    {
        sbyte temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static void SwapSapBoxPointers(SAPBox** _Left, SAPBox** _Right)
    {
        SAPBox* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Treats the first field as the base of an array of pointers and steps _Pos 8-byte slots past
    /// it. Example: _Pos 3 is base plus 24 bytes. _Pos is not checked against any size, so the
    /// caller must keep it in range.
    /// </summary>
    internal static uint** ElementAddressUint(Block24R* self, ulong _Pos)
    {
        return *(uint***)self + _Pos;
    }

    internal static uint** ElementAddressUintAlt(Block24R* self, ulong _Pos)
    {
        return *(uint***)self + _Pos;
    }

    internal static void InsertUintPointer(Block24R* self, uint** _Val)
    {
        lgo(self, _Val);
    }

    internal static void InsertUintPointerAlt(Block24R* self, uint** _Val)
    {
        lgp(self, _Val);
    }

    internal static void ReleaseQg(Block24R* self)
    {
        lfh(self);
    }

    internal static Record32Bytes06* AllocatePqBlock(pu* allocator, ulong _Count)
    {
        if (_Count > 576460752303423487ul)
        {
            jzl();
        }
        ulong byteCount = _Count * 32ul;
        void* block;
        if (byteCount >= 4096ul)
        {
            block = krs(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            block = null;
        }
        return (Record32Bytes06*)block;
    }

    internal static SAPPoint** SapPointElementAddress(Block24F* self, ulong _Pos)
    {
        // Same addressing as ElementAddressUint: base pointer from the first field plus _Pos
        // pointer-sized slots.
        return *(SAPPoint***)self + _Pos;
    }

    internal static SAPPoint** SapPointElementAddressAlt(Block24F* self, ulong _Pos)
    {
        return *(SAPPoint***)self + _Pos;
    }

    internal static void InsertSapPointPointer(Block24F* self, SAPPoint** _Val)
    {
        lgt(self, _Val);
    }

    internal static void InsertSapPointPointerAlt(Block24F* self, SAPPoint** _Val)
    {
        lgu(self, _Val);
    }

    internal static void ReleasePp(Block24F* self)
    {
        lfj(self);
    }

    internal static ulong MaxSizePp(Block24F* self)
    {
        return 2305843009213693951ul;
    }

    internal static qj* CastToQj(Block24R* self)
    {
        return (qj*)self;
    }

    internal static ulong MaxSizePx(px* allocator)
    {
        return 2305843009213693951ul;
    }

    internal static qj* CastToQjFromQn(qn* self)
    {
        return (qj*)self;
    }

    /// <summary>
    /// Maps each capacity to its base-2 logarithm: Capacity4 gives 2, up to Capacity32768, which
    /// gives 15. Any other value gives 0, and self is not read. Pairs with BucketCapacityFor: 100
    /// becomes Capacity128, which becomes 7.
    /// </summary>
    internal static uint BucketCapacityIndexOi(OpaqueBlock48A* self, EnumBucketCapacity bucketCapacity)
    {
        switch (bucketCapacity)
        {
            case EnumBucketCapacity.Capacity4: return 2u;
            case EnumBucketCapacity.Capacity8: return 3u;
            case EnumBucketCapacity.Capacity16: return 4u;
            case EnumBucketCapacity.Capacity32: return 5u;
            case EnumBucketCapacity.Capacity64: return 6u;
            case EnumBucketCapacity.Capacity128: return 7u;
            case EnumBucketCapacity.Capacity256: return 8u;
            case EnumBucketCapacity.Capacity512: return 9u;
            case EnumBucketCapacity.Capacity1024: return 10u;
            case EnumBucketCapacity.Capacity2048: return 11u;
            case EnumBucketCapacity.Capacity4096: return 12u;
            case EnumBucketCapacity.Capacity8192: return 13u;
            case EnumBucketCapacity.Capacity16384: return 14u;
            case EnumBucketCapacity.Capacity32768: return 15u;
            default: return 0u;
        }
    }

    /// <summary>
    /// Same table as BucketCapacityIndexOi over a different layout. A change to one mapping needs
    /// the same change in the other to keep them in step.
    /// </summary>
    internal static uint BucketCapacityIndexQb(OpaqueBlock48B* self, EnumBucketCapacity bucketCapacity)
    {
        switch (bucketCapacity)
        {
            case EnumBucketCapacity.Capacity4: return 2u;
            case EnumBucketCapacity.Capacity8: return 3u;
            case EnumBucketCapacity.Capacity16: return 4u;
            case EnumBucketCapacity.Capacity32: return 5u;
            case EnumBucketCapacity.Capacity64: return 6u;
            case EnumBucketCapacity.Capacity128: return 7u;
            case EnumBucketCapacity.Capacity256: return 8u;
            case EnumBucketCapacity.Capacity512: return 9u;
            case EnumBucketCapacity.Capacity1024: return 10u;
            case EnumBucketCapacity.Capacity2048: return 11u;
            case EnumBucketCapacity.Capacity4096: return 12u;
            case EnumBucketCapacity.Capacity8192: return 13u;
            case EnumBucketCapacity.Capacity16384: return 14u;
            case EnumBucketCapacity.Capacity32768: return 15u;
            default: return 0u;
        }
    }

    internal static void DeallocatePq32Alt(pu* _Al, Record32Bytes06* _Ptr)
    {
        delete(_Ptr, 32ul);
    }

    internal static SAPPoint*** PassThroughSapPointPointerPointer(SAPPoint*** _Arg)
    {
        return _Arg;
    }

    internal static SAPPoint** DereferenceSapPointIterator(SAPPoint*** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Forwards the source, count and destination to lgd and returns its result.
    /// </summary>
    internal static SAPPoint** CopySapPoints(SAPPoint** _First, ulong _Count, SAPPoint** _Dest)
    {
        return lgd(_First, _Count, _Dest);
    }

    internal static void NoOpSapPointRange(SAPPoint** _First, SAPPoint** _Last, px* _Al)
    {
    }

    internal static uint* PassThroughUint(uint* _Val)
    {
        return _Val;
    }

    internal static void NoOpDeallocUint(pu* allocator, uint* _Ptr)
    {
    }

    internal static pv* PassThroughPv(pv* _Arg)
    {
        return _Arg;
    }

    internal static he* PassThroughHe(he* _Arg)
    {
        return _Arg;
    }

    internal static sbyte* PassThroughSbytePointerAlt(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static void CopyPqPointer(Record32Bytes06** _Obj, Record32Bytes06** source)
    {
        *_Obj = *source;
    }

    internal static SAPBox** PassThroughSapBoxPointer(SAPBox** _Arg)
    {
        return _Arg;
    }

    internal static uint** PassThroughUintPointer(uint** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// 32-byte version of the count guard, with limit 2^59−1. Example: 5 elements give 160 bytes.
    /// </summary>
    internal static ulong ByteSizeFor32(ulong _Count)
    {
        if (_Count > 576460752303423487ul)
        {
            jzl();
        }
        return _Count * 32ul;
    }

    internal static SAPPoint** PassThroughSapPointPointer(SAPPoint** _Arg)
    {
        return _Arg;
    }

    internal static void NoOpUintRange(uint** _First, uint** _Last, qj* _Al)
    {
    }

    /// <summary>
    /// Reads the count through the pointer and delegates to AllocateSapPointBlock for the guard and
    /// the routing.
    /// </summary>
    internal static SAPPoint** AllocateSapPoints(px* _Al, ulong* _Count)
    {
        return AllocateSapPointBlock(_Al, *_Count);
    }

    internal static void NoOpQt(Record24Bytes127* self)
    {
    }

    internal static void ClearQu(Record16Bytes28* self)
    {
        lhp((qv*)self);
    }

    internal static uint* PassThroughUintAlt(uint* _Val)
    {
        return _Val;
    }

    internal static qj* PassThroughQj(qj* self)
    {
        return self;
    }

    internal static pu* PassThroughPu(pu* self)
    {
        return self;
    }

    internal static SAPPoint** AllocateSapPointBlock(px* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            jzl();
        }
        ulong byteCount = _Count * 8ul;
        void* block;
        if (byteCount >= 4096ul)
        {
            block = krs(byteCount);
        }
        else if (byteCount != 0ul)
        {
            block = @new(byteCount);
        }
        else
        {
            block = null;
        }
        return (SAPPoint**)block;
    }

    internal static px* PassThroughPxAlt(px* self)
    {
        return self;
    }

    internal static void ClearQz(Record16Bytes50* self)
    {
        lhp((qv*)self);
    }

    /// <summary>
    /// Returns 2^59−1, the same count limit AllocatePqBlock checks before multiplying by 32.
    /// </summary>
    internal static ulong MaxSizeOk(Blob029Size16* self)
    {
        return 576460752303423487ul;
    }

    internal static pu* CastToPuAlt(Blob029Size16* self)
    {
        return (pu*)self;
    }

    internal static ulong MaxSizePu(pu* allocator)
    {
        return 576460752303423487ul;
    }

    internal static pu* CastToPuAlt2(py* self)
    {
        return (pu*)self;
    }

    internal static uint* PassThroughUintPointerAlt(uint* _Arg)
    {
        return _Arg;
    }

    internal static Blob051Size8* PassThroughNl(Blob051Size8* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the previous pointer before storing the new one and returns it, so the caller can
    /// still release the old node.
    /// </summary>
    internal static Record32Bytes06* ExchangePqPointer(Record32Bytes06** _Val, Record32Bytes06** _New_val)
    {
        Record32Bytes06* previous = *_Val;
        *_Val = *_New_val;
        return previous;
    }

    internal static void NoOpPqPointer(Record32Bytes06** _Obj)
    {
    }

    internal static SAPPoint** PassThroughSapPointPointerAlt(SAPPoint** _Ptr)
    {
        return _Ptr;
    }

    internal static SAPPoint** DereferenceSapPointPointer(SAPPoint*** _Val)
    {
        return *_Val;
    }

    internal static Record32Bytes06** PassThroughPqPointer(Record32Bytes06** _Val)
    {
        return _Val;
    }
}
