/*
 * Static helpers that work on raw memory through pointer casts and fixed byte offsets, plus a few
 * small numeric routines. EncodeSapValue packs a double into a 32-bit key whose unsigned order
 * follows the value's integer part, and bit 0 of that key carries a flag that SapPointIsMax reads
 * back. GetBucketCapacity maps a count to a power-of-two capacity, and GetBucketShift turns that
 * capacity into its exponent. The container accessors treat a structure's first 8 bytes as a
 * pointer and step to fields 8, 16, 28 or 32 bytes into it. The allocation helpers pass element
 * sizes of 8 or 32 bytes to mxz and mya, and the class holds no state of its own.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Returns -1, a value that no valid zero-based index can take.
    /// </summary>
    internal static int NoPosition() => -1;

    internal static unsafe void OrphanAll(std._Container_base0* a)
    {
    }

    /// <summary>
    /// Reads the first 32-bit word of the point and keeps only bit 0, the bit EncodeSapValue fills
    /// from isMax, so the result is always 0 or 1.
    /// </summary>
    internal static unsafe uint SapPointIsMax(ZenvaTo.SAPPoint* a) => *(uint*)a & 1U;

    /// <summary>
    /// Picks the smallest listed capacity strictly greater than num, so an exact power of two moves
    /// up a step: 3 gives Capacity4, 4 gives Capacity8, and 300 gives Capacity512.
    /// </summary>
    internal static EnumBucketCapacity GetBucketCapacity(uint num)
    {
        // The last test runs the other way round: 2048 to 4095 give Capacity4096, and every num
        // from 4096 upward, however large, gives Capacity8192, so Capacity16384 and Capacity32768
        // never come from here.
        return num < 4U ? EnumBucketCapacity.Capacity4 : (num < 8U ? EnumBucketCapacity.Capacity8 : (num < 16U ? EnumBucketCapacity.Capacity16 : (num < 32U ? EnumBucketCapacity.Capacity32 : (num < 64U ? EnumBucketCapacity.Capacity64 : (num < 128U ? EnumBucketCapacity.Capacity128 : (num < 256U ? EnumBucketCapacity.Capacity256 : (num < 512U ? EnumBucketCapacity.Capacity512 : (num < 1024U ? EnumBucketCapacity.Capacity1024 : (num < 2048U ? EnumBucketCapacity.Capacity2048 : (num >= 4096U ? EnumBucketCapacity.Capacity8192 : EnumBucketCapacity.Capacity4096))))))))));
    }

    /// <summary>
    /// Builds a key whose unsigned order matches the numeric order of the integer part of *val.
    /// Negatives land below 2^31 and non-negatives at or above it, and bit 0 holds isMax, which
    /// needs to be 0 or 1 so it cannot reach bit 1.
    /// </summary>
    internal static unsafe uint EncodeSapValue(ZenvaTo.BroadPhaseSap* a, double* val, int isMax)
    {
        double value = *val;
        // The cast truncates toward zero, so 5.2 and 5.9 both give 5 and end up with the same key;
        // the fraction plays no part in ordering.
        uint magnitude = (uint) System.Math.Abs(value);
        // Caps the magnitude at 2^30 - 1 (1073741823), so after the left shift the value fits in
        // bits 1 to 30, leaving bit 31 for the sign and bit 0 for the flag.
        uint clamped = magnitude > 1073741823U ? 1073741823U : magnitude;
        // For negatives, subtracting from the cap reverses the order so a larger magnitude gives a
        // smaller key: -5.7 gives 1073741823 - 5 = 1073741818, and -0.5 gives 1073741823. Negative
        // zero fails this test and is encoded exactly like zero.
        if (value < 0.0)
            clamped = 1073741823U - clamped;
        // Moves the value up one bit to free bit 0 for the flag; for -5.7 this gives 2147483636.
        uint encoded = clamped << 1;
        // Non-negative values get bit 31, which places every one of them above every negative. For
        // example, 5.7 gives 10 | 2147483648 = 2147483658, and 0.5 gives 2147483648, just above
        // -0.5 at 2147483646.
        if (value >= 0.0)
            encoded |= 2147483648U;
        // Puts the flag into bit 0. With isMax 1 the key for 5.7 is 2147483659, one above the key
        // for the same value with isMax 0.
        return encoded | (uint) isMax;
    }

    /// <summary>
    /// Follows the node pointer stored in the link's first 8 bytes and returns the address 28 bytes
    /// into that node. That is the last 4 bytes of a 32-byte node, the size the node allocation
    /// calls pass to mxz.
    /// </summary>
    internal static unsafe uint* NodeLinkValue(NodeLink* a) => (uint*)(*(byte**)a + 28);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PointerWrapperHasValue(PointerWrapper* a) => *(long*)a != 0L;

    /// <summary>
    /// Returns the same 8 bytes that PointerWrapperHasValue tests, read as a box pointer, so the
    /// result is null when the wrapper is empty.
    /// </summary>
    internal static unsafe ZenvaTo.SAPBox* PointerWrapperGet(PointerWrapper* a) => *(ZenvaTo.SAPBox**)a;

    /// <summary>
    /// Returns the node pointer held in the head's first field.
    /// </summary>
    internal static unsafe TreeNode* TreeHeadNode(TreeHead* a) => *(TreeNode**)a;

    /// <summary>
    /// Runs nsc on the same address viewed as a tree head, then returns the link so the call can be
    /// chained.
    /// </summary>
    internal static unsafe NodeLink* NodeLinkInit(NodeLink* a)
    {
        nsc((TreeHead*) a);
        return a;
    }

    /// <summary>
    /// Stores _Pnode as the link's node pointer and returns the link for chaining.
    /// </summary>
    internal static unsafe NodeLink* NodeLinkInitFrom(
      NodeLink* a,
      TreeNode* _Pnode,
      ListHead* _Plist)
    {
        *(TreeNode**)a = _Pnode;
        return a;
    }

    /// <summary>
    /// Forwards the node pointer and count to mya with 32 as the element size, the same size
    /// AllocatorAllocateNodes passes to mxz.
    /// </summary>
    internal static unsafe void AllocatorDeallocateNodes(Allocator* a, TreeNode* _Ptr, ulong _Count) => mya(_Ptr, _Count, 32UL);

    /// <summary>
    /// The head sits at offset 0, so the allocator's address is also the head's address.
    /// </summary>
    internal static unsafe ListHead* ListAllocatorHead(ListAllocator* a) => (ListHead*) a;

    /// <summary>
    /// The base allocator also starts at offset 0, so this is a cast of the same address.
    /// </summary>
    internal static unsafe Allocator* ListAllocatorBase(ListAllocator* a) => (Allocator*) a;

    /// <summary>
    /// Reads the head pointer from the first field and hands it to mya as one 32-byte element. The
    /// field itself is left holding the old address.
    /// </summary>
    internal static unsafe void ListAllocatorFreeHead(ListAllocator* a) => mya(*(void**)a, 1UL, 32UL);

    /// <summary>
    /// The link at offset 0 of a node has the node's own address, so the cast is all that is
    /// needed.
    /// </summary>
    internal static unsafe TreeNode** TreeNodeLeftLink(TreeNode* _Pnode) => (TreeNode**) _Pnode;

    /// <summary>
    /// The set's first 8 bytes point to a head node; this returns the address of the pointer field
    /// stored 8 bytes into that node.
    /// </summary>
    internal static unsafe TreeNode** TreeRoot(std.UintSet* a) => (TreeNode**)(*(byte**)a + 8);

    /// <summary>
    /// Uses the same head node as TreeRoot, but returns its pointer field at offset 16.
    /// </summary>
    internal static unsafe TreeNode** TreeRightmost(std.UintSet* a) => (TreeNode**)(*(byte**)a + 16);

    /// <summary>
    /// Dereferences the set's first field once to reach the head node and returns that as the
    /// address of the head's offset-0 field. This sits beside the offset-8 and offset-16 fields
    /// returned by the two helpers above.
    /// </summary>
    internal static unsafe TreeNode** TreeLeftmost(std.UintSet* a) => *(TreeNode***)a;

    /// <summary>
    /// Uses 8 as the element size, the width of one point pointer, which matches the size
    /// IteratorBaseAllocate requests.
    /// </summary>
    internal static unsafe void IteratorBaseDeallocate(IteratorBase* a, ZenvaTo.SAPPoint** _Ptr, ulong _Count) => mya(_Ptr, _Count, 8UL);

    /// <summary>
    /// The data pointer is the vector's first field, so the vector's address is also the address of
    /// that pointer.
    /// </summary>
    internal static unsafe ZenvaTo.SAPPoint*** PointerVectorData(PointerVector* a) => (ZenvaTo.SAPPoint***) a;

    internal static unsafe ZenvaTo.SAPPoint*** PointerVectorDataConst(PointerVector* a) => (ZenvaTo.SAPPoint***) a;

    /// <summary>
    /// The allocator part also starts at offset 0 of the vector.
    /// </summary>
    internal static unsafe IteratorBase* PointerVectorAllocator(PointerVector* a) => (IteratorBase*) a;

    internal static unsafe IteratorBase* PointerVectorAllocatorConst(PointerVector* a) => (IteratorBase*) a;

    internal static unsafe void PointerVectorInit(PointerVector* a)
    {
    }

    internal static unsafe void PointerVectorInitWith(PointerVector* a, IteratorBase* _Al)
    {
    }

    internal static unsafe void SapPointVectorOrphanRange(
      SapPointVector* a,
      ZenvaTo.SAPPoint** _First,
      ZenvaTo.SAPPoint** _Last)
    {
    }

    /// <summary>
    /// Stores _Pnode in the head's first field and returns the head, just as NodeLinkInitFrom does
    /// for a link.
    /// </summary>
    internal static unsafe TreeHead* TreeHeadInitFrom(TreeHead* a, TreeNode* _Pnode, ListHead* _Plist)
    {
        *(TreeNode**)a = _Pnode;
        return a;
    }

    /// <summary>
    /// The inner pair starts at offset 0 of the outer pair.
    /// </summary>
    internal static unsafe std.NodeCompressedPair* TreePairInner(std.TreeCompressedPair* a) => (std.NodeCompressedPair*) a;

    internal static unsafe ListHead* NodePairHead(std.NodeCompressedPair* a) => (ListHead*) a;

    internal static unsafe Allocator* NodePairAllocator(std.NodeCompressedPair* a) => (Allocator*) a;

    /// <summary>
    /// Gives the same offset-0 link as TreeNodeLeftLink.
    /// </summary>
    internal static unsafe TreeNode** TreeNodeFirstLink(TreeNode* _Pnode) => (TreeNode**) _Pnode;

    /// <summary>
    /// Passes 32 as the node size, matching what NodeAllocatorAllocate requests.
    /// </summary>
    internal static unsafe void NodeAllocatorDeallocate(NodeAllocator* a, TreeNode* _Ptr, ulong _Count) => mya(_Ptr, _Count, 32UL);

    internal static unsafe TreeNode** ListAllocatorHeadLink(ListAllocator* a) => (TreeNode**) a;

    internal static unsafe TreeNode** ListAllocatorHeadLinkConst(ListAllocator* a) => (TreeNode**) a;

    /// <summary>
    /// Hands exactly one 32-byte node to mya.
    /// </summary>
    internal static unsafe void ListAllocatorFreeNode(ListAllocator* a, TreeNode* _Pnode) => mya(_Pnode, 1UL, 32UL);

    /// <summary>
    /// Copies the set's first 8 bytes, the head-node pointer, into d, so the end position is the
    /// head address. NodeLinkEqual can then recognise end by comparing addresses alone.
    /// </summary>
    internal static unsafe NodeLink* UintSetEnd(std.UintSet* a, NodeLink* d)
    {
        *(long*)d = *(long*)a;
        return d;
    }

    internal static unsafe IteratorBase* VectorPairAllocator(std.VectorCompressedPair* a) => (IteratorBase*) a;

    internal static unsafe IteratorBase* VectorPairAllocatorConst(std.VectorCompressedPair* a) => (IteratorBase*) a;

    /// <summary>
    /// Asks mxz for _Count items of 8 bytes each, the width of a pointer; the true argument is
    /// passed through unchanged.
    /// </summary>
    internal static unsafe ZenvaTo.SAPPoint** IteratorBaseAllocate(IteratorBase* a, ulong _Count) => (ZenvaTo.SAPPoint**) mxz(_Count, 8UL, true);

    internal static unsafe std.VectorValues* PointerVectorValue(PointerVector* a) => (std.VectorValues*) a;

    internal static unsafe std.VectorValues* PointerVectorValueConst(PointerVector* a) => (std.VectorValues*) a;

    /// <summary>
    /// ulong.MaxValue / 8 = 2305843009213693951, the largest count of 8-byte elements whose total
    /// byte size still fits in 64 bits.
    /// </summary>
    internal static unsafe ulong SapPointVectorMaxSize(SapPointVector* a) => ulong.MaxValue / 8UL;

    internal static unsafe void SapPointAllocatorDeallocate(SapPointAllocator* a, ZenvaTo.SAPPoint** _Ptr, ulong _Count) => mya(_Ptr, _Count, 8UL);

    /// <summary>
    /// Moves the mode bits into a different flag layout: bit 1 clear sets 4, bit 2 clear sets 2,
    /// bit 8 sets 8, and bit 4 sets 16. All other input bits are dropped.
    /// </summary>
    internal static unsafe int TranslateOpenMode(std.FileBuffer* a, int _Mode)
    {
        int noFlags = 0;
        // The result starts at 4 when bit 1 is clear and at 0 otherwise, so _Mode 0 ends as 4 | 2
        // = 6 and _Mode 2 ends as 4.
        int flags = (_Mode & 1) == 0 ? 4 : noFlags;
        if ((_Mode & 2) == 0)
            flags |= 2;
        // Bit 8 keeps its position while bit 4 is moved up to 16. For example, _Mode 13 (1 | 4 |
        // 8) gives 2 | 8 | 16 = 26, and _Mode 3 gives 0.
        if ((_Mode & 8) != 0)
            flags |= 8;
        if ((_Mode & 4) != 0)
            flags |= 16;
        return flags;
    }

    internal static unsafe std.TagHolderA* IdentityTagHolderA(std.TagHolderA* a) => a;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NodeLinkNotEqual(NodeLink* a, NodeLink* _Right) => (*(long*)a == *(long*)_Right ? 1 : 0) == 0;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NodeLinkEqual(NodeLink* a, NodeLink* _Right) => *(long*)a == *(long*)_Right;

    internal static unsafe ListHead* ListAllocatorHeadConst(ListAllocator* a) => (ListHead*) a;

    /// <summary>
    /// Stores whatever ntk returns into the first field, replacing any pointer that was there.
    /// </summary>
    internal static unsafe void ListAllocatorAllocHead(ListAllocator* a) => *(TreeNode**)a = ntk(a);

    internal static unsafe std.VectorValues* VectorPairValue(std.VectorCompressedPair* a) => (std.VectorValues*) a;

    internal static unsafe std.VectorValues* VectorPairValueConst(std.VectorCompressedPair* a) => (std.VectorValues*) a;

    /// <summary>
    /// Returns the same number as ulong.MaxValue / 8, the value the vector max-size helpers
    /// compute.
    /// </summary>
    internal static unsafe ulong IteratorBaseMaxSize(IteratorBase* a, NilTag nil) => 2305843009213693951UL;

    internal static unsafe ZenvaTo.SAPPoint** SapPointAllocatorAllocate(SapPointAllocator* a, ulong _Count) => (ZenvaTo.SAPPoint**) mxz(_Count, 8UL, true);

    internal static unsafe std.NodeCompressedPair* TreePairInnerConst(std.TreeCompressedPair* a) => (std.NodeCompressedPair*) a;

    internal static unsafe ListHead* NodePairHeadConst(std.NodeCompressedPair* a) => (ListHead*) a;

    /// <summary>
    /// Fixed at 2305843009213693951, which equals ulong.MaxValue / 8.
    /// </summary>
    internal static unsafe ulong SapPointAllocatorMaxSizeOf(SapPointAllocator* _Al) => 2305843009213693951UL;

    /// <summary>
    /// Asks mxz for _Count nodes of 32 bytes each.
    /// </summary>
    internal static unsafe TreeNode* AllocatorAllocateNodes(Allocator* a, ulong _Count) => (TreeNode*) mxz(_Count, 32UL, true);

    internal static unsafe ulong SapPointAllocatorMaxSize(SapPointAllocator* a) => 2305843009213693951UL;

    internal static unsafe TreeNode* NodeAllocatorAllocate(NodeAllocator* a, ulong _Count) => (TreeNode*) mxz(_Count, 32UL, true);

    /// <summary>
    /// Forwards the set, d, a false flag and the value pointer to nwk, then returns d so the call
    /// can be chained.
    /// </summary>
    internal static unsafe std.InsertResult* UintSetInsert(std.UintSet* a, std.InsertResult* d, uint* _Val)
    {
        NilTag _Nil;
        nwk(a, d, false, _Val, _Nil);
        return d;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NullableWrapperNotNull(NullableWrapper* _Left, void* _Right) => ((*(long*)_Left == 0L ? 1 : 0) == 0 ? 1 : 0) != 0;

    internal static unsafe uint* ForwardUint(uint* _Val) => _Val;

    internal static unsafe void AllocatorDestroyUint(Allocator* a, uint* _Ptr)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorBaseNotEqual(IteratorBase* _Left, IteratorBase* _Right) => false;

    internal static unsafe std.ForwardedArgument* ForwardArgument(std.ForwardedArgument* _Arg) => _Arg;

    internal static unsafe void PropagateOnSwap(IteratorBase* _Left, IteratorBase* _Right)
    {
    }

    internal static unsafe void DestroySapPointRange(
      ZenvaTo.SAPPoint** _First,
      ZenvaTo.SAPPoint** _Last,
      IteratorBase* _Al)
    {
    }

    internal static unsafe TreeNode** ForwardNodeLink(TreeNode** _Val) => _Val;

    internal static unsafe void AllocatorDestroyNodeLink(Allocator* a, TreeNode** _Ptr)
    {
    }

    internal static unsafe void SwapSapBoxes(ZenvaTo.SAPBox** _Left, ZenvaTo.SAPBox** _Right)
    {
        // Holds the left value aside while the right one overwrites it; swapping a slot with
        // itself leaves the slot unchanged.
        ZenvaTo.SAPBox* pointer = *_Left;
        *_Left = *_Right;
        *_Right = pointer;
    }

    /// <summary>
    /// Copies the 8-byte node pointer at d into _Ptr. When _Ptr is null the method returns without
    /// reading d or writing anything.
    /// </summary>
    internal static unsafe void AllocatorConstructNodeLink(Allocator* a, TreeNode** _Ptr, TreeNode** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    /// <summary>
    /// The vector's first field is its data pointer, and adding _Pos steps in 8-byte units, so
    /// position 3 is 24 bytes past the start. _Pos is never compared with a size, so callers must
    /// keep it within the stored elements.
    /// </summary>
    internal static unsafe uint** UintPtrVectorAt(std.UintPtrVector* a, ulong _Pos) => *(uint***)a + _Pos;

    internal static unsafe uint** UintPtrVectorAtConst(std.UintPtrVector* a, ulong _Pos) => *(uint***)a + _Pos;

    /// <summary>
    /// Hands the whole vector to nvg.
    /// </summary>
    internal static unsafe void UintPtrVectorDestroy(std.UintPtrVector* a) => nvg(a);

    /// <summary>
    /// Uses the same data-pointer arithmetic as UintPtrVectorAt, so position 2 is 16 bytes past the
    /// start.
    /// </summary>
    internal static unsafe ZenvaTo.SAPPoint** SapPointVectorAt(SapPointVector* a, ulong _Pos) => *(ZenvaTo.SAPPoint***)a + _Pos;

    internal static unsafe ZenvaTo.SAPPoint** SapPointVectorAtConst(SapPointVector* a, ulong _Pos) => *(ZenvaTo.SAPPoint***)a + _Pos;

    /// <summary>
    /// Hands the whole vector to nrn.
    /// </summary>
    internal static unsafe void SapPointVectorDestroy(SapPointVector* a) => nrn(a);

    internal static unsafe std.TagHolderB* IdentityTagHolderB(std.TagHolderB* a) => a;

    /// <summary>
    /// The data pointer is at offset 0 of the pair.
    /// </summary>
    internal static unsafe uint*** UintVectorPairData(std.UintVectorPair* a) => (uint***) a;

    internal static unsafe uint*** UintVectorPairDataConst(std.UintVectorPair* a) => (uint***) a;

    internal static unsafe UintVector* UintVectorPairVector(std.UintVectorPair* a) => (UintVector*) a;

    internal static unsafe void UintPtrVectorOrphanRange(std.UintPtrVector* a, uint** _First, uint** _Last)
    {
    }

    internal static unsafe void SapPointVectorCheckRange(
      SapPointVector* a,
      ZenvaTo.SAPPoint** _First,
      ZenvaTo.SAPPoint** _Last)
    {
    }

    internal static unsafe UintVector* UintVectorPairBVector(std.UintVectorPairB* a) => (UintVector*) a;

    /// <summary>
    /// Uses 8-byte elements, matching UintVectorAllocate.
    /// </summary>
    internal static unsafe void UintVectorDeallocate(UintVector* a, uint** _Ptr, ulong _Count) => mya(_Ptr, _Count, 8UL);

    internal static unsafe UintAllocator* UintVectorPairAllocator(std.UintVectorPair* a) => (UintAllocator*) a;

    internal static unsafe UintAllocator* UintVectorPairAllocatorConst(std.UintVectorPair* a) => (UintAllocator*) a;

    internal static unsafe void UintVectorPairInit(std.UintVectorPair* a)
    {
    }

    internal static unsafe void UintPtrVectorDestroyRange(std.UintPtrVector* a, uint** _First, uint** _Last)
    {
    }

    /// <summary>
    /// Allows the largest count whose 8-byte total fits in 64 bits.
    /// </summary>
    internal static unsafe ulong UintPtrVectorMaxSize(std.UintPtrVector* a) => ulong.MaxValue / 8UL;

    internal static unsafe UintAllocator* UintVectorPairBAllocator(std.UintVectorPairB* a) => (UintAllocator*) a;

    internal static unsafe UintAllocator* UintVectorPairBAllocatorConst(std.UintVectorPairB* a) => (UintAllocator*) a;

    internal static unsafe ulong UintVectorMaxSize(UintVector* a, NilTag nil) => ulong.MaxValue / 8UL;

    /// <summary>
    /// Asks mxz for _Count pointer-sized items.
    /// </summary>
    internal static unsafe uint** UintVectorAllocate(UintVector* a, ulong _Count) => (uint**) mxz(_Count, 8UL, true);

    internal static unsafe UintVector* UintVectorPairVectorConst(std.UintVectorPair* a) => (UintVector*) a;

    internal static unsafe void UintPtrAllocatorDeallocate(std.UintPtrAllocator* a, uint** _Ptr, ulong _Count) => mya(_Ptr, _Count, 8UL);

    internal static unsafe UintVector* UintVectorPairBVectorConst(std.UintVectorPairB* a) => (UintVector*) a;

    internal static unsafe ulong UintPtrAllocatorMaxSizeOf(std.UintPtrAllocator* _Al) => ulong.MaxValue / 8UL;

    internal static unsafe uint** UintPtrAllocatorAllocate(std.UintPtrAllocator* a, ulong _Count) => (uint**) mxz(_Count, 8UL, true);

    internal static unsafe ulong UintPtrAllocatorMaxSize(std.UintPtrAllocator* a) => ulong.MaxValue / 8UL;

    /// <summary>
    /// Returns the base-2 exponent of the capacity, so 1 &lt;&lt; shift gives the capacity back;
    /// Capacity512 gives 9. The result depends only on bucketCapacity.
    /// </summary>
    internal static unsafe uint GetBucketShift(Block48B* a, EnumBucketCapacity bucketCapacity)
    {
        // Stays 0 for any capacity not listed below, and 1 << 0 is 1.
        uint shift = 0;
        if (bucketCapacity == EnumBucketCapacity.Capacity4)
            shift = 2U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity8)
            shift = 3U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity16)
            shift = 4U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity32)
            shift = 5U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity64)
            shift = 6U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity128)
            shift = 7U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity256)
            shift = 8U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity512)
            shift = 9U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity1024)
            shift = 10U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity2048)
            shift = 11U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity4096)
            shift = 12U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity8192)
            shift = 13U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity16384)
            shift = 14U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity32768)
            shift = 15U;
        // Works with GetBucketCapacity: num 300 gives Capacity512, which gives 9 here. Shifts 14
        // and 15 come only from capacities that GetBucketCapacity never returns.
        return shift;
    }

    /// <summary>
    /// Gives the same exponents as the Block48B overload, so the two lists need to stay in step.
    /// </summary>
    internal static unsafe uint GetBucketShift(Block48C* a, EnumBucketCapacity bucketCapacity)
    {
        uint shift = 0;
        if (bucketCapacity == EnumBucketCapacity.Capacity4)
            shift = 2U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity8)
            shift = 3U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity16)
            shift = 4U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity32)
            shift = 5U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity64)
            shift = 6U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity128)
            shift = 7U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity256)
            shift = 8U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity512)
            shift = 9U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity1024)
            shift = 10U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity2048)
            shift = 11U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity4096)
            shift = 12U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity8192)
            shift = 13U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity16384)
            shift = 14U;
        else if (bucketCapacity == EnumBucketCapacity.Capacity32768)
            shift = 15U;
        return shift;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NullableWrapperIsNull(NullableWrapper* _Left, void* _Right) => *(long*)_Left == 0L;

    internal static unsafe void NodeAllocatorDestroyUint(NodeAllocator* _Al, uint* _Ptr)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorBaseEqual(IteratorBase* _Left, IteratorBase* _Right) => true;

    /// <summary>
    /// Returns the tag pointer a unchanged.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* SapPointIteratorCategory(
      std._Really_trivial_ptr_iterator_tag* a,
      ZenvaTo.SAPPoint*** _First,
      ZenvaTo.SAPPoint*** _Current)
    {
        return a;
    }

    internal static unsafe void PropagateOnSwap(
      IteratorBase* _Left,
      IteratorBase* _Right,
      std.PropagateTag tag)
    {
    }

    internal static unsafe void DestroySapPointRangeTagged(
      ZenvaTo.SAPPoint** _First,
      ZenvaTo.SAPPoint** _Last,
      IteratorBase* _Al,
      std.DestroyTag tag)
    {
    }

    internal static unsafe void NodeAllocatorDestroyNodeLink(NodeAllocator* _Al, TreeNode** _Ptr)
    {
    }

    internal static unsafe std.UintLess* ForwardLess(std.UintLess* _Arg) => _Arg;

    internal static unsafe ZenvaTo.SAPBox** ForwardSapBox(ZenvaTo.SAPBox** _Arg) => _Arg;

    internal static unsafe TreeNode** ForwardNodeLinkArg(TreeNode** _Arg) => _Arg;

    /// <summary>
    /// Uses the same null-guarded 8-byte copy as AllocatorConstructNodeLink.
    /// </summary>
    internal static unsafe void NodeAllocatorConstructNodeLink(NodeAllocator* _Al, TreeNode** _Ptr, TreeNode** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe uint** ForwardUintPtr(uint** _Val) => _Val;

    internal static unsafe uint** UnfancyUintPtr(uint** _Ptr) => _Ptr;

    /// <summary>
    /// Copies one pointer from d into _Ptr, or does nothing when _Ptr is null.
    /// </summary>
    internal static unsafe void UintVectorConstruct(UintVector* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void UintVectorConstructCopy(UintVector* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe uint** ForwardUintPtrValue(uint** _Val) => _Val;

    internal static unsafe uint** ForwardUintPtrArg(uint** _Arg) => _Arg;

    internal static unsafe void UintVectorConstructMove(UintVector* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe ZenvaTo.SAPPoint** ForwardSapPointPtr(
      ZenvaTo.SAPPoint** _Val)
    {
        return _Val;
    }

    internal static unsafe ZenvaTo.SAPPoint** UnfancySapPointPtr(ZenvaTo.SAPPoint** _Ptr) => _Ptr;

    /// <summary>
    /// Copies the point pointer at d into _Ptr when _Ptr is not null.
    /// </summary>
    internal static unsafe void IteratorBaseConstruct(
      IteratorBase* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void IteratorBaseConstructCopy(
      IteratorBase* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe ZenvaTo.SAPPoint** ForwardSapPointPtrValue(
      ZenvaTo.SAPPoint** _Val)
    {
        return _Val;
    }

    internal static unsafe ZenvaTo.SAPPoint** ForwardSapPointPtrArg(
      ZenvaTo.SAPPoint** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void IteratorBaseConstructMove(
      IteratorBase* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void DestroyUintPtrRange(
      uint** _First,
      uint** _Last,
      UintVector* _Al)
    {
    }

    internal static unsafe UintVector* IdentityUintVector(UintVector* a) => a;

    /// <summary>
    /// Runs nyf on the link's address viewed as a tree head and returns the link for chaining.
    /// NodeLinkInit does the same but calls nsc instead.
    /// </summary>
    internal static unsafe NodeLink* NodeLinkInitDefault(NodeLink* a)
    {
        nyf((TreeHead*) a);
        return a;
    }

    internal static unsafe Allocator* IdentityAllocator(Allocator* a) => a;

    /// <summary>
    /// The comparer also sits at offset 0.
    /// </summary>
    internal static unsafe std.UintLess* ListAllocatorComparer(ListAllocator* a) => (std.UintLess*) a;

    /// <summary>
    /// A set element is its own key, so the value pointer comes back unchanged.
    /// </summary>
    internal static unsafe uint* UintSetKey(std.UintSet* a, uint* _Val) => _Val;

    internal static unsafe void UintSetCheckGrow(std.UintSet* a, NilTag nil)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UintLessCompare(std.UintLess* a, uint* _Left, uint* _Right) => *_Left < *_Right;

    internal static unsafe IteratorBase* IdentityIteratorBase(IteratorBase* a) => a;

    /// <summary>
    /// Reads the wrapper's first 8 bytes as a container pointer and returns it even when it is
    /// zero, so NullableWrapperIsNull is the test to run first.
    /// </summary>
    internal static unsafe ZenvaTo.ClashPairContainer* NullableWrapperGet(NullableWrapper* a) => *(ZenvaTo.ClashPairContainer**)a;

    internal static unsafe std.UintPtrAllocator* IdentityUintPtrAllocator(std.UintPtrAllocator* a) => a;

    internal static unsafe std.UintLess* TreePairComparer(std.TreeCompressedPair* a) => (std.UintLess*) a;

    internal static unsafe NodeAllocator* IdentityNodeAllocator(NodeAllocator* a) => a;

    internal static unsafe uint* ForwardUintValue(uint* _Val) => _Val;

    internal static unsafe SapPointAllocator* IdentitySapPointAllocator(SapPointAllocator* a) => a;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SapPointAllocatorEqual(SapPointAllocator* _Left, SapPointAllocator* _Right) => true;

    internal static unsafe uint* ForwardUintArg(uint* _Arg) => _Arg;

    internal static unsafe void NodeAllocatorDestroyUintValue(NodeAllocator* a, uint* _Ptr)
    {
    }

    internal static unsafe ZenvaTo.SAPPoint** UnwrapSapPointPtr(ZenvaTo.SAPPoint** _Src) => _Src;

    /// <summary>
    /// Stores _Src into the slot at _Dest and returns that slot.
    /// </summary>
    internal static unsafe ZenvaTo.SAPPoint*** SeekSapPointPtr(
      ZenvaTo.SAPPoint*** _Dest,
      ZenvaTo.SAPPoint** _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe void NodeAllocatorDestroyNodeLinkValue(NodeAllocator* _Al, TreeNode** _Ptr)
    {
    }

    internal static unsafe void NodeAllocatorConstructNodeLinkValue(NodeAllocator* a, TreeNode** _Ptr, TreeNode** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe uint** ForwardUintPtrA(uint** _Arg) => _Arg;

    /// <summary>
    /// Copies one pointer from d into _Ptr, skipping the write when _Ptr is null.
    /// </summary>
    internal static unsafe void UintPtrAllocatorConstructA(std.UintPtrAllocator* _Al, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe uint** ForwardUintPtrB(uint** _Arg) => _Arg;

    internal static unsafe void UintPtrAllocatorConstructB(std.UintPtrAllocator* _Al, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void UintPtrAllocatorConstructC(std.UintPtrAllocator* _Al, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe ZenvaTo.SAPPoint** ForwardSapPointPtrA(ZenvaTo.SAPPoint** _Arg) => _Arg;

    /// <summary>
    /// Copies one point pointer from d into _Ptr, skipping the write when _Ptr is null.
    /// </summary>
    internal static unsafe void SapPointAllocatorConstructA(
      SapPointAllocator* _Al,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe ZenvaTo.SAPPoint** ForwardSapPointPtrB(ZenvaTo.SAPPoint** _Arg) => _Arg;

    internal static unsafe void SapPointAllocatorConstructB(
      SapPointAllocator* _Al,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void SapPointAllocatorConstructC(
      SapPointAllocator* _Al,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void DestroyUintPtrRangeTagged(
      uint** _First,
      uint** _Last,
      UintVector* _Al,
      std.DestroyTag tag)
    {
    }

    /// <summary>
    /// ulong.MaxValue / 32 = 576460752303423487, the largest node count whose 32-byte total still
    /// fits in 64 bits.
    /// </summary>
    internal static unsafe ulong UintSetMaxSize(std.UintSet* a) => ulong.MaxValue / 32UL;

    internal static unsafe ulong AllocatorMaxSize(Allocator* a, NilTag nil) => ulong.MaxValue / 32UL;

    internal static unsafe Allocator* ListAllocatorBaseConst(ListAllocator* a) => (Allocator*) a;

    internal static unsafe Allocator* NodePairAllocatorConst(std.NodeCompressedPair* a) => (Allocator*) a;

    internal static unsafe ulong NodeAllocatorMaxSizeOf(NodeAllocator* _Al) => ulong.MaxValue / 32UL;

    internal static unsafe ulong NodeAllocatorMaxSize(NodeAllocator* a) => ulong.MaxValue / 32UL;

    /// <summary>
    /// Reinterprets the set as a list allocator, since that allocator starts at offset 0, and
    /// passes it to oab together with the value.
    /// </summary>
    internal static unsafe TreeNode* UintSetBuyNode(std.UintSet* a, NilTag nil, uint* _Val) => oab((ListAllocator*) a, _Val);

    internal static unsafe NodeLink* ForwardNodeLinkA(NodeLink* _Arg) => _Arg;

    internal static unsafe NodeLink* ForwardNodeLinkB(NodeLink* _Arg) => _Arg;

    /// <summary>
    /// Uses the same null-guarded pointer copy as the A to C variants.
    /// </summary>
    internal static unsafe void UintPtrAllocatorConstructD(std.UintPtrAllocator* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void UintPtrAllocatorConstructE(std.UintPtrAllocator* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void UintPtrAllocatorConstructF(std.UintPtrAllocator* a, uint** _Ptr, uint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    /// <summary>
    /// Uses the same null-guarded pointer copy as the A to C point variants.
    /// </summary>
    internal static unsafe void SapPointAllocatorConstructD(
      SapPointAllocator* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void SapPointAllocatorConstructE(
      SapPointAllocator* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe void SapPointAllocatorConstructF(
      SapPointAllocator* a,
      ZenvaTo.SAPPoint** _Ptr,
      ZenvaTo.SAPPoint** d)
    {
        if (_Ptr == null)
            return;
        *(long*)_Ptr = *(long*)d;
    }

    internal static unsafe uint** UnwrapUintPtr(uint** _Src) => _Src;

    /// <summary>
    /// Stores _Src into the slot at _Dest and returns that slot, exactly as SeekSapPointPtr does.
    /// </summary>
    internal static unsafe uint*** SeekUintPtr(uint*** _Dest, uint** _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* UintPtrIteratorCategory(
      std._Really_trivial_ptr_iterator_tag* a,
      uint*** _First,
      uint*** _Current)
    {
        return a;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* SapPointIteratorCategoryCopy(
      std._Really_trivial_ptr_iterator_tag* a,
      ZenvaTo.SAPPoint*** _First,
      ZenvaTo.SAPPoint*** _Current)
    {
        return a;
    }

    /// <summary>
    /// Hands one 32-byte node to mya, just as ListAllocatorFreeNode does.
    /// </summary>
    internal static unsafe void ListAllocatorFreeNodeOf(ListAllocator* a, TreeNode* _Pnode) => mya(_Pnode, 1UL, 32UL);

    /// <summary>
    /// Copies one uint from d into _Ptr; when _Ptr is null nothing is read or written.
    /// </summary>
    internal static unsafe void AllocatorConstructUint(Allocator* a, uint* _Ptr, uint* d)
    {
        if (_Ptr == null)
            return;
        *_Ptr = *d;
    }

    internal static unsafe void NodeAllocatorConstructUint(NodeAllocator* _Al, uint* _Ptr, uint* a)
    {
        if (_Ptr == null)
            return;
        *_Ptr = *a;
    }

    internal static unsafe void NodeAllocatorConstructUintValue(NodeAllocator* a, uint* _Ptr, uint* d)
    {
        if (_Ptr == null)
            return;
        *_Ptr = *d;
    }

    /// <summary>
    /// Returns null regardless of the iterator passed in.
    /// </summary>
    internal static unsafe std._Container_base0* IteratorGetContainer(std._Iterator_base0* a) => null;

    /// <summary>
    /// Reads the node pointer from the iterator's first field and returns the address 16 bytes into
    /// that node.
    /// </summary>
    internal static unsafe MapValue* MapIteratorValue(std.MapIterator* a) => (MapValue*)(*(byte**)a + 16);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LinkWrapperNotEqual(LinkWrapper* a, LinkWrapper* _Right) => (*(long*)a == *(long*)_Right ? 1 : 0) == 0;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LinkWrapperEqual(LinkWrapper* a, LinkWrapper* _Right) => *(long*)a == *(long*)_Right;

    /// <summary>
    /// Forwards to ocq with the key pointer and returns d for chaining.
    /// </summary>
    internal static unsafe std.MapIterator* IntMapFind(std.IntMap* a, std.MapIterator* d, int* _Keyval)
    {
        ocq(a, d, _Keyval);
        return d;
    }

    /// <summary>
    /// Runs ofk on the head's address viewed as a map iterator base, then returns the head.
    /// </summary>
    internal static unsafe MapHead* MapHeadInit(MapHead* a)
    {
        ofk((std.MapIteratorBase*) a);
        return a;
    }

    /// <summary>
    /// Follows the head's stored pointer and returns the address 32 bytes into that node, whereas
    /// MapIteratorValue uses offset 16.
    /// </summary>
    internal static unsafe MapNode* MapHeadValue(MapHead* a) => (MapNode*)(*(byte**)a + 32);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LinkWrapperBNotEqual(LinkWrapperB* a, LinkWrapperB* _Right) => (*(long*)a == *(long*)_Right ? 1 : 0) == 0;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LinkWrapperBEqual(LinkWrapperB* a, LinkWrapperB* _Right) => *(long*)a == *(long*)_Right;

    /// <summary>
    /// Copies the container's first 8 bytes into d, making the end position the container's head
    /// pointer, which is later compared by address.
    /// </summary>
    internal static unsafe MapHead* MapContainerEnd(std.MapContainer* a, MapHead* d)
    {
        *(long*)d = *(long*)a;
        return d;
    }

    /// <summary>
    /// Reads the holder's first field as the node data pointer.
    /// </summary>
    internal static unsafe std.MapNodeData* MapNodeHolderGet(std.MapNodeHolder* a) => *(std.MapNodeData**)a;

    internal static unsafe MapNode* ForwardMapNode(MapNode* _Val) => _Val;

    internal static unsafe MapValue* ForwardMapValue(MapValue* _Val) => _Val;

    /// <summary>
    /// Uses the same offset-16 access as MapIteratorValue.
    /// </summary>
    internal static unsafe MapValue* MapIteratorValueConst(std.MapIterator* a) => (MapValue*)(*(byte**)a + 16);
}
