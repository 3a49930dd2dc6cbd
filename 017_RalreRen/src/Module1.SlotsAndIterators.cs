/*
 * Gives a raw-pointer layer over native container storage. Each iterator, slot and node handle
 * here is an 8-byte value read and written through long casts, and the methods bind, compare,
 * advance, copy and exchange those values. Two iterators are equal when their stored addresses are
 * equal, and an element is reached at a fixed offset (16, 28 or 32 bytes) from the stored node
 * address. AllocateUintBuffer, AllocateListNodes and AllocateFy check a count against a per-type
 * ceiling, multiply by the element size, and use krs for 4096 bytes or more, @new for fewer and
 * null for zero. ParseDecimalString instead works on managed strings and reads the decimal mark
 * from the text itself.
 */
using ZenvaTo;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NativeLayouts;

internal partial class Module1
{
	/// <summary>
	/// Returns the slot address it is given, so it can be used wherever a reference to the slot is
	/// expected.
	/// </summary>
	internal static unsafe Record32Bytes06** ReturnPqSlot(Record32Bytes06** _Arg) => _Arg;

	internal static unsafe uint** ReturnUintSlot(uint** _Arg) => _Arg;

	internal static unsafe uint** ReturnUintSlotAlt(uint** _Arg) => _Arg;

	internal static unsafe ZenvaTo.SAPPoint** ReturnPointSlot(ZenvaTo.SAPPoint** _Arg) => _Arg;

	internal static unsafe ZenvaTo.SAPPoint** ReturnPointSlotAlt(ZenvaTo.SAPPoint** _Arg) => _Arg;

	/// <summary>
	/// Swaps in a new pointer and hands back the old one: the 8 bytes at _Val are saved,
	/// overwritten with the 8 bytes read from _New_val, and the saved value is returned. _New_val
	/// is only read.
	/// </summary>
	internal static unsafe Record32Bytes06* ExchangePqSlot(Record32Bytes06** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (Record32Bytes06*)result;
	}

	/// <summary>
	/// Empty body: the range is not touched and self is not read.
	/// </summary>
	internal static unsafe void NoOpUintRange(Block24R* self, uint** first, uint** last)
	{
	}

	/// <summary>
	/// Fixed ceiling on the element count; AllocateUintBuffer uses the same value, and multiplied
	/// by the 8-byte slot size it still fits in a ulong.
	/// </summary>
	internal static unsafe ulong MaxAllocatorCount(Block24R* self) => 2305843009213693951uL;

	/// <summary>
	/// The U1 marshal attribute makes the returned bool one byte wide when it crosses into native
	/// code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessUint(LessComparer* self, uint* _Left, uint* _Right)
	{
		// Strict comparison of the pointed-to values, so equal values give false: 5 against 5 is
		// not less.
		return *_Left < *_Right;
	}

	/// <summary>
	/// Reinterprets the same address; no data is read or moved.
	/// </summary>
	internal static unsafe LessComparer* CastToComparer(Blob029Size16* self) => (LessComparer*)self;

	internal static unsafe uint* ReturnUintPtr(uint* _Val) => _Val;

	internal static unsafe void NoOpSwapPoints(Block24F* self, ZenvaTo.SAPPoint** first, ZenvaTo.SAPPoint** last)
	{
	}

	internal static unsafe VectorAllocator* CastToVectorAllocator(Block24R* self) => (VectorAllocator*)self;

	internal static unsafe ulong MaxVectorCount(VectorAllocator* allocator) => 2305843009213693951uL;

	internal static unsafe LessComparer* CastToCompareAdapter(CompareAdapter* self) => (LessComparer*)self;

	internal static unsafe VectorAllocator* CastToVectorBase(VectorBase* self) => (VectorAllocator*)self;

	internal static unsafe Record32Bytes06** ReturnPqSlotAlt(Record32Bytes06** _Arg) => _Arg;

	/// <summary>
	/// Copies 4 bytes from value into _Ptr; the first parameter is never read.
	/// </summary>
	internal static unsafe void CopyIntValue(ValueWriter* unused, uint* _Ptr, uint* value)
	{
		*(int*)_Ptr = *(int*)value;
	}

	/// <summary>
	/// Copies one 8-byte pointer from value into _Obj; the record it points at is not copied.
	/// </summary>
	internal static unsafe void CopyLongSlot(Record32Bytes06** _Obj, Record32Bytes06** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe Record32Bytes06** ReturnPqSlotThird(Record32Bytes06** _Arg) => _Arg;

	internal static unsafe ZenvaTo.SAPPoint** ReturnPointSlotThird(ZenvaTo.SAPPoint** _Arg) => _Arg;

	internal static unsafe void CopyPointSlot(PointWriter* unused, ZenvaTo.SAPPoint** _Ptr, ZenvaTo.SAPPoint** value)
	{
		*(long*)_Ptr = *(long*)value;
	}

	internal static unsafe void CopyUintSlot(uint** _Obj, uint** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	/// <summary>
	/// Reads the requested count through the pointer and forwards it to AllocateUintBuffer, which
	/// does the range check and chooses the allocation path.
	/// </summary>
	internal static unsafe uint** AllocateUintSlots(VectorAllocator* _Al, ulong* _Count) => AllocateUintBuffer(_Al, (ulong)(*(long*)_Count));

	internal static unsafe uint** ReturnUintSlotThird(uint** _Ptr) => _Ptr;

	internal static unsafe void CopyUintSlotWithAllocator(VectorAllocator* unused, uint** _Ptr, uint** value)
	{
		*(long*)_Ptr = *(long*)value;
	}

	/// <summary>
	/// Follows the iterator one level and returns the slot address stored at _It.
	/// </summary>
	internal static unsafe uint** DereferenceUintSlot(uint*** _It) => *_It;

	internal static unsafe void CopyUintSlotAlt(uint** _Obj, uint** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe void CopyUintSlotFromAllocator(VectorAllocator* unused, uint** _Ptr, uint** value)
	{
		*(long*)_Ptr = *(long*)value;
	}

	internal static unsafe void CopyPointSlotAlt(ZenvaTo.SAPPoint** _Obj, ZenvaTo.SAPPoint** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe void CopyPointSlotFromWriter(PointWriter* unused, ZenvaTo.SAPPoint** _Ptr, ZenvaTo.SAPPoint** value)
	{
		*(long*)_Ptr = *(long*)value;
	}

	internal static unsafe ZenvaTo.SAPPoint** DereferencePointSlot(ZenvaTo.SAPPoint*** _It) => *_It;
	internal static unsafe void CopyPointSlotDirect(ZenvaTo.SAPPoint** _Obj, ZenvaTo.SAPPoint** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe void CopyPointSlotWithWriter(PointWriter* unused, ZenvaTo.SAPPoint** _Ptr, ZenvaTo.SAPPoint** value)
	{
		*(long*)_Ptr = *(long*)value;
	}

	/// <summary>
	/// Empty body; nothing is freed here.
	/// </summary>
	internal static unsafe void ReleaseMemoryBlock(MemoryBlock* self)
	{
	}

	internal static unsafe uint** AllocateUintBuffer(VectorAllocator* self, ulong _Count)
	{
		// Counts above the ceiling go to jzl before the multiplication, because 8 times a larger
		// count could wrap past the ulong range.
		if (_Count > 2305843009213693951uL)
		{
			jzl();
		}
		ulong byteCount = _Count * 8;
		void* result;
		// 4096 bytes divides the two allocation routines, and a request of exactly 4096 goes to
		// krs.
		if (byteCount >= 4096)
		{
			result = krs(byteCount);
		}
		else if (byteCount != 0)
		{
			result = @new(byteCount);
		}
		else
		{
			// A zero-length request yields null, so callers must accept a null buffer for an empty
			// range.
			result = null;
		}
		return (uint**)result;
	}

	internal static unsafe uint** ReturnUintSlotFourth(uint** _Val) => _Val;

	internal static unsafe uint** DereferenceUintSlotAlt(uint*** _Val) => *_Val;

	internal static unsafe ZenvaTo.SAPPoint** ReturnPointSlotFourth(ZenvaTo.SAPPoint** _Val) => _Val;

	/// <summary>
	/// Placement form: nothing is allocated and the given address comes back unchanged, while the
	/// size and tag only select this overload.
	/// </summary>
	internal static unsafe void* PlacementNew(ulong unused, void* _Where, PlacementTagsA.__clr_placement_new_t tag) => _Where;

	internal static unsafe void* PlacementNew(ulong unused, void* _Where, PlacementTagsN.__clr_placement_new_t tag) => _Where;

	/// <summary>
	/// lku alone decides equality, and IsNotEqualDq is its exact negation, so the two never
	/// disagree.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualDq(ComparableRef* _Left, ComparableRef* _Right)
	{
		return lku(_Left, _Right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualDq(ComparableRef* _Left, ComparableRef* _Right)
	{
		return !lku(_Left, _Right);
	}

	internal static unsafe void* PlacementNew(ulong unused, void* _Where, PlacementTagsF.__clr_placement_new_t tag) => _Where;
	/// <summary>
	/// Both casts reinterpret the same address, so lnb receives one object viewed as two types.
	/// </summary>
	internal static unsafe void DeallocateListNode(ListDeallocator* self)
	{
		lnb((Record16Bytes92*)self, (ListAllocator*)self);
	}

	/// <summary>
	/// Iterators compare by the node address held in their first 8 bytes; the contents of the nodes
	/// are not looked at.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualListIter(Blob045Size8* self, Blob045Size8* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// lmb moves the iterator in place, and self is returned so calls can be chained.
	/// </summary>
	internal static unsafe Blob045Size8* AdvanceListIter(Blob045Size8* self)
	{
		lmb((Record8Bytes66*)self);
		return self;
	}

	/// <summary>
	/// The element sits 32 bytes past the start of the node whose address the iterator holds, so a
	/// node at 1000 yields 1032.
	/// </summary>
	internal static unsafe ListNodeRef* ListIterNodeRef(Blob045Size8* self) => (ListNodeRef*)(*(long*)self + 32);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualListConstIter(ListConstIterator* self, ListConstIterator* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// This const iterator finds its element at offset 16 rather than 32, so its node layout must
	/// not be mixed with the list iterator's.
	/// </summary>
	internal static unsafe ListNodeRef* ListConstNodeRef(ListConstIterator* self) => (ListNodeRef*)(*(long*)self + 16);

	/// <summary>
	/// Copies the node address in the header's first 8 bytes into result and returns result as an
	/// iterator.
	/// </summary>
	internal static unsafe Blob112Size8* CopyListHeader(Blob021Size16* self, Blob112Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe void DeallocateListHeader(Blob021Size16* self)
	{
		lnb((Record16Bytes92*)self, (ListAllocator*)self);
	}

	/// <summary>
	/// Reads the pointer stored at the start of the link holder and returns it typed as a ClashPair
	/// pointer.
	/// </summary>
	internal static unsafe ZenvaTo.ClashPair* TreeNodeFromLinks(TreeLinkHolder* self) => (ZenvaTo.ClashPair*)(*(long*)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualTreeIter(Blob046Size8* self, Blob046Size8* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	internal static unsafe Blob046Size8* AdvanceTreeIter(Blob046Size8* self)
	{
		// lmn moves the iterator, and self is returned after the move.
		lmn((Record8Bytes67*)self);
		return self;
	}

	/// <summary>
	/// Uses the same 32-byte element offset as the list iterator.
	/// </summary>
	internal static unsafe TreeNodeRef* TreeIterNodeRef(Blob046Size8* self) => (TreeNodeRef*)(*(long*)self + 32);

	internal static unsafe Blob046Size8* CopyTreeHeader(Blob022Size16* self, Blob046Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Only the node address is stored; the list argument is ignored, so the iterator keeps no
	/// reference to its container.
	/// </summary>
	internal static unsafe Blob112Size8* BindListRebind(Blob112Size8* self, Blob133Size80* node, Record16Bytes92* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe Blob046Size8* BindTreeIter(Blob046Size8* self, Record80Bytes01* node, Record16Bytes93* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe Blob045Size8* BindListIter(Blob045Size8* self, Blob133Size80* node, Record16Bytes92* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe TreeNodeRef* ReturnTreeNodeRef(TreeNodeRef* _Val) => _Val;

	internal static unsafe ListNodeRef* ReturnListNodeRef(ListNodeRef* _Val) => _Val;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualListIter(Blob045Size8* self, Blob045Size8* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe ListNodeRef* ListIterNodeRefAlt(Blob045Size8* self) => (ListNodeRef*)(*(long*)self + 32);
	internal static unsafe Record8Bytes66* BindListNodeHelper(Record8Bytes66* self, Blob133Size80* _Pnode, Record16Bytes92* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualListConstIter(ListConstIterator* self, ListConstIterator* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe ListNodeRef* ListConstNodeRefAlt(ListConstIterator* self) => (ListNodeRef*)(*(long*)self + 16);

	internal static unsafe Record16Bytes92* ListHeaderAsBase(Blob021Size16* self) => (Record16Bytes92*)self;

	internal static unsafe ListAllocator* ListHeaderAsAllocator(Blob021Size16* self) => (ListAllocator*)self;

	/// <summary>
	/// Copies the stored head address into result, writing only its first 8 bytes.
	/// </summary>
	internal static unsafe TreeCursor* CopyTreeCursor(TreeCursorSource* self, TreeCursor* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualTreeIter(Blob046Size8* self, Blob046Size8* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe TreeNodeRef* TreeIterNodeRefAlt(Blob046Size8* self) => (TreeNodeRef*)(*(long*)self + 32);

	internal static unsafe Record8Bytes67* BindTreeBase(Record8Bytes67* self, Record80Bytes01* _Pnode, Record16Bytes93* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe Record16Bytes93* TreeHeaderAsLinks(Blob022Size16* self) => (Record16Bytes93*)self;

	internal static unsafe TreeCursor* BindTreeCursor(TreeCursor* self, TreeLinkA* node, TreeLinkB* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe ListConstIterator* BindListConstIter(ListConstIterator* self, TreeLinkA* node, TreeLinkB* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe NodeBase* BindNodeBase(NodeBase* self, TreeLinkA* _Pnode, TreeLinkB* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe ListAllocator* AllocatorAdapterAsAllocator(AllocatorAdapter* self) => (ListAllocator*)self;
	/// <summary>
	/// Replaces the first 8 bytes of the header with what lni returns for the same memory viewed as
	/// a ListAllocator.
	/// </summary>
	internal static unsafe void ResetListHeader(Blob021Size16* self)
	{
		*(long*)self = (long)lni((ListAllocator*)self);
	}

	/// <summary>
	/// Reads the stored address and returns it typed as Block64F.
	/// </summary>
	internal static unsafe Block64F* NodeRefFromSource(Block16C* self) => (Block64F*)(*(long*)self);

	internal static unsafe ZenvaTo.ClashPair* TreeNodeFromAllocator(TreeAllocatorBase* self) => (ZenvaTo.ClashPair*)(*(long*)self);

	internal static unsafe TreeNodeRef* ReturnTreeNodeRefAlt(TreeNodeRef* _Val) => _Val;

	internal static unsafe ListNodeRef* ReturnListNodeRefAlt(ListNodeRef* _Val) => _Val;

	internal static unsafe Record16Bytes92* ReturnListBase(Record16Bytes92* _Val) => _Val;

	internal static unsafe TreeLinkB* ReturnTreeLinkBAlt(TreeLinkB* _Val) => _Val;

	internal static unsafe Record16Bytes93* ReturnListLinkBAlt(Record16Bytes93* _Val) => _Val;

	internal static unsafe Blob133Size80* AllocateListNodes(ListAllocator* self, ulong _Count)
	{
		// This ceiling keeps _Count * 80 within the ulong range and matches MaxListCount and
		// MaxListAllocatorCount.
		if (_Count > 230584300921369395)
		{
			jzl();
		}
		ulong byteCount = _Count * 80;
		void* result;
		if (byteCount >= 4096)
		{
			result = krs(byteCount);
		}
		else if (byteCount != 0)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (Blob133Size80*)result;
	}

	internal static unsafe Block64F* NodeRefFromHolder(NodeHolder* self) => (Block64F*)(*(long*)self);

	internal static unsafe TreeAllocatorBase* ReturnTreeAllocator(TreeAllocatorBase* _Arg) => _Arg;

	internal static unsafe TreeNodeAllocator* ReturnTreeNodeAllocator(TreeNodeAllocator* _Arg) => _Arg;
	/// <summary>
	/// The size passed to delete is 80 bytes, the size of one node.
	/// </summary>
	internal static unsafe void DeallocateListNodes(ListAllocator* _Al, Blob133Size80* _Ptr)
	{
		delete((void*)_Ptr, 80uL);
	}

	internal static unsafe void CopyListNodePtr(Blob133Size80** _Obj, Blob133Size80** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe TreeAllocatorBase* ReturnTreeAllocatorAlt(TreeAllocatorBase* _Arg) => _Arg;

	internal static unsafe ListAllocator* ReturnListAllocator(ListAllocator* self) => self;

	/// <summary>
	/// Same swap as ExchangePqSlot, typed for list node pointers: the old value is returned and the
	/// new one stays in *_Val.
	/// </summary>
	internal static unsafe Blob133Size80* ExchangeListNodePtr(Blob133Size80** _Val, Blob133Size80** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (Blob133Size80*)result;
	}

	internal static unsafe void NoOpListNodePtr(Blob133Size80** _Obj)
	{
	}

	internal static unsafe Blob133Size80** ReturnListNodePtrSlot(Blob133Size80** _Val) => _Val;

	internal static unsafe Blob133Size80** ReturnListNodePtrSlotAlt(Blob133Size80** _Arg) => _Arg;

	internal static unsafe ComparableRef* CastToDq(TreeNodeAllocator* _Val) => (ComparableRef*)_Val;

	/// <summary>
	/// The release work is done by lop on the same address.
	/// </summary>
	internal static unsafe void ReleaseListReleaser(Record16Bytes44* self)
	{
		lop((ListReleaseBase*)self);
	}

	internal static unsafe ulong MaxListCount(Blob021Size16* self) => 230584300921369395uL;

	internal static unsafe ListAllocator* CastToListAllocator(Blob021Size16* self) => (ListAllocator*)self;

	internal static unsafe ulong MaxListAllocatorCount(ListAllocator* allocator) => 230584300921369395uL;

	internal static unsafe ListAllocator* CastToListAllocatorAlt(AllocatorAdapter* self) => (ListAllocator*)self;

	internal static unsafe Blob112Size8* ReturnListRebind(Blob112Size8* _Arg) => _Arg;

	internal static unsafe ListNodeRef* ReturnListNodeRefThird(ListNodeRef* _Val) => _Val;

	/// <summary>
	/// Calls lpe with 0 on the node reference; the allocator argument is not used.
	/// </summary>
	internal static unsafe void ResetListNodeRef(ListAllocator* unused, ListNodeRef* _Ptr)
	{
		lpe(_Ptr, 0u);
	}

	internal static unsafe Blob133Size80* ExchangeListNodePtrAlt(Blob133Size80** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (Blob133Size80*)result;
	}

	internal static unsafe Record16Bytes92* CastToListBase(Blob021Size16* self) => (Record16Bytes92*)self;

	internal static unsafe GsNode* CastToGsHeader(Blob021Size16* self) => (GsNode*)self;

	internal static unsafe GsNode* CastToGs(GsSource* self) => (GsNode*)self;

	internal static unsafe ComparableRef* CastToDqFromNode(ListNodeRef* _Val) => (ComparableRef*)_Val;

	internal static unsafe Blob133Size80** ReturnListNodePtrSlotThird(Blob133Size80** _Arg) => _Arg;

	/// <summary>
	/// Passes value to lpr along with _Ptr; the allocator argument is not used.
	/// </summary>
	internal static unsafe void AssignListNodeRef(ListAllocator* unused, ListNodeRef* _Ptr, TreeNodeAllocator* value)
	{
		lpr(_Ptr, value);
	}

	internal static unsafe void CopyListNodePtrAlt(Blob133Size80** _Obj, Blob133Size80** value)
	{
		*(long*)_Obj = *(long*)value;
	}

	internal static unsafe Blob133Size80** ReturnListNodePtrSlotFourth(Blob133Size80** _Arg) => _Arg;

	internal static unsafe Record16Bytes92* ReturnListBaseAlt(Record16Bytes92* _Val) => _Val;

	internal static unsafe TreeAllocatorBase* ReturnTreeAllocatorThird(TreeAllocatorBase* _Arg) => _Arg;
	internal static unsafe void* PlacementNew(ulong unused, void* _Where, PlacementTagsI.__clr_placement_new_t tag) => _Where;
	/// <summary>
	/// Turns text into a double using a decimal mark found in the text itself, so "3.75" and "3,75"
	/// both give 3.75.
	/// </summary>
	internal static double ParseDecimalString(string str)
	{
		if (string.IsNullOrWhiteSpace(str))
		{
			return 0.0;
		}
		// This default stays when the text holds only digits, signs and exponent letters, as in
		// "42" or "-7e2".
		char separator = '.';
		if (str != null)
		{
			int index = 0;
			if (index < str.Length)
			{
				do
				{
					char ch = str[index];
					// Signs and exponent letters are skipped so that a '-', '+', 'e' or 'E' is never
					// taken as the decimal mark.
					if (ch != '+' && ch != '-' && ch != 'e' && ch != 'E')
					{
						// The last character that is neither a digit, a sign nor an exponent letter
						// wins. In "1,5"
						// that is ',', and in "-0.25" it is '.'. char.IsNumber also accepts
						// non-ASCII numeric characters.
						separator = (char.IsNumber(ch) ? separator : ch);
					}
					index++;
				}
				while (index < str.Length);
			}
		}
		// A fresh NumberFormatInfo has culture-independent settings, so the current culture has no
		// effect, and only the decimal separator is replaced.
		NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
		numberFormatInfo.NumberDecimalSeparator = separator.ToString();
		return Convert.ToDouble(str, numberFormatInfo);
	}

	/// <summary>
	/// Empty body; the string is ignored.
	/// </summary>
	internal static void NoOpLogString(string str)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualClashPairIter(ClashPairIter* self, ClashPairIter* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// Steps one 8-byte slot, so the iterator walks an array of ClashPair pointers one element at a
	/// time.
	/// </summary>
	internal static unsafe ClashPairIter* AdvanceClashPairIter(ClashPairIter* self)
	{
		*(long*)self += 8;
		return self;
	}

	/// <summary>
	/// Returns the address of the current slot, not the ClashPair that slot points to.
	/// </summary>
	internal static unsafe ZenvaTo.ClashPair** DerefClashPairSlot(ClashPairIter* self) => (ZenvaTo.ClashPair**)(*(long*)self);

	internal static unsafe ClashPairIter* CopyClashPairIter(PublicBlock24B* self, ClashPairIter* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Moves by 4 bytes, which is one int.
	/// </summary>
	internal static unsafe IntIter* AdvanceIntIter(IntIter* self)
	{
		*(long*)self += 4;
		return self;
	}

	internal static unsafe int* DerefIntIter(IntIter* self) => (int*)(*(long*)self);

	internal static unsafe FkNode* FkFromVe(Blob101Size8* self) => (FkNode*)(*(long*)self + 32);

	/// <summary>
	/// The element address is the base pointer stored at self plus _Pos times 24, so _Pos 2 gives
	/// base + 48. _Pos is not checked against any bound.
	/// </summary>
	internal static unsafe CGmPoint* CGmPointAt(Block24B* self, ulong _Pos) => (CGmPoint*)((long)(_Pos * 24) + *(long*)self);
	/// <summary>
	/// ltg does the append, with self passed as the container.
	/// </summary>
	internal static unsafe void PushCGmPoint(Block24B* self, CGmPoint* _Val)
	{
		ltg(self, _Val);
	}

	internal static unsafe void ClearCGmPoints(Block24B* self)
	{
		lru(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualClashPairVectorIter(Blob030Size8* self, Blob030Size8* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// lrw moves the iterator, and self is returned.
	/// </summary>
	internal static unsafe Blob030Size8* AdvanceClashPairVectorIter(Blob030Size8* self)
	{
		lrw((Record8Bytes51*)self);
		return self;
	}

	/// <summary>
	/// Points at the int 28 bytes into the node the iterator holds.
	/// </summary>
	internal static unsafe int* IntPtrFromVk(Blob030Size8* self) => (int*)(*(long*)self + 28);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualIntIter2(IntIter2* self, IntIter2* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualKp(Blob033Size8* self, Blob033Size8* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe KlNode* KlFromKp(Blob033Size8* self) => (KlNode*)(*(long*)self + 32);

	internal static unsafe Blob030Size8* CopyVkFromFh(Blob027Size16* self, Blob030Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe IntIter* CopyIntIter(Block24M* self, IntIter* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}
	internal static unsafe void PushInt(Block24M* self, int* _Val)
	{
		ltk(self, _Val);
	}

	internal static unsafe void ClearInts(Block24M* self)
	{
		lsf(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNotEqualFj(Blob034Size8* self, Blob034Size8* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// Stores the node address that lto returns for the key as the iterator in result.
	/// </summary>
	internal static unsafe Blob033Size8* FindKp(Blob009Size16* self, Blob033Size8* result, long* _Keyval)
	{
		*(long*)result = (long)lto(self, _Keyval);
		return result;
	}

	internal static unsafe Blob033Size8* CopyKp(Blob009Size16* self, Blob033Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// Same pattern as FindKp, with ltr doing the lookup.
	/// </summary>
	internal static unsafe Blob101Size8* FindVe(Blob010Size16* self, Blob101Size8* result, long* _Keyval)
	{
		*(long*)result = (long)ltr(self, _Keyval);
		return result;
	}

	internal static unsafe Blob101Size8* CopyVe(Blob010Size16* self, Blob101Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe Blob030Size8* BindClashPairVectorIter(Blob030Size8* self, Blob118Size32* node, Record16Bytes77* list)
	{
		*(long*)self = (long)node;
		return self;
	}

	/// <summary>
	/// The container argument is ignored; only the element address is stored.
	/// </summary>
	internal static unsafe IntIter* BindIntIter(IntIter* self, int* value, _Container_base0* container)
	{
		*(long*)self = (long)value;
		return self;
	}

	internal static unsafe Blob033Size8* BindKp(Blob033Size8* self, Blob121Size56* node, Record16Bytes80* tree)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe Blob101Size8* BindVe(Blob101Size8* self, Blob122Size64* node, Record16Bytes81* tree)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe Blob034Size8* BindFj(Blob034Size8* self, Blob122Size64* node, Record16Bytes81* tree)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe KlNode* ReturnKl(KlNode* _Val) => _Val;

	internal static unsafe FkNode* ReturnFk(FkNode* _Val) => _Val;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualClashPairIter(ClashPairIter* self, ClashPairIter* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	/// <summary>
	/// Stores the slot address; the vector argument is ignored.
	/// </summary>
	internal static unsafe ClashPairIter* BindClashPairIter(ClashPairIter* self, ZenvaTo.ClashPair** _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe FkNode* FkFromVeAlt(Blob101Size8* self) => (FkNode*)(*(long*)self + 32);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualClashPairVectorIter(Blob030Size8* self, Blob030Size8* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe Record8Bytes51* BindVkNode(Record8Bytes51* self, Blob118Size32* _Pnode, Record16Bytes77* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualIntIter2(IntIter2* self, IntIter2* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe IntIter2* AdvanceIntIter2(IntIter2* self)
	{
		*(long*)self += 4;
		return self;
	}

	/// <summary>
	/// Returns the int address the iterator currently holds; AdvanceIntIter2 moves that address 4
	/// bytes at a time.
	/// </summary>
	internal static unsafe int* IntPtrFromCk(IntIter2* self) => (int*)(*(long*)self);

	internal static unsafe IntIter2* BindIntIter2(IntIter2* self, int* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe KlNode* KlFromKpAlt(Blob033Size8* self) => (KlNode*)(*(long*)self + 32);

	internal static unsafe Record8Bytes54* BindLa(Record8Bytes54* self, Blob121Size56* _Pnode, Record16Bytes80* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe Record16Bytes77* CastToGt(Blob027Size16* self) => (Record16Bytes77*)self;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEqualFj(Blob034Size8* self, Blob034Size8* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe FkNode* FkFromFj(Blob034Size8* self) => (FkNode*)(*(long*)self + 32);

	internal static unsafe Record8Bytes55* BindGw(Record8Bytes55* self, Blob122Size64* _Pnode, Record16Bytes81* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe Record16Bytes80* CastToGx(Blob009Size16* self) => (Record16Bytes80*)self;
	internal static unsafe void NoOpFz(Record16Bytes81* self, Blob122Size64* _Ptr)
	{
	}

	internal static unsafe Record16Bytes81* CastToFz(Blob010Size16* self) => (Record16Bytes81*)self;

	internal static unsafe Record16Bytes81* CastToFzAlt(Blob010Size16* self) => (Record16Bytes81*)self;

	internal static unsafe FyAllocator* CastToHa(Blob010Size16* self) => (FyAllocator*)self;

	internal static unsafe void NoOpClashPairIter(ClashPairIter* self, ClashPairIter* _Right)
	{
	}

	internal static unsafe Allocator* CastToVn(Block24B* self) => (Allocator*)self;
	internal static unsafe void NoOpIntIter2(IntIter2* self, IntIter2* _Right)
	{
	}

	internal static unsafe IntAllocator* CastToLp(Block24M* self) => (IntAllocator*)self;

	internal static unsafe FyAllocator* CastToHa2(HaSource* self) => (FyAllocator*)self;

	internal static unsafe Allocator* CastToVn2(CGmPointSource* self) => (Allocator*)self;

	internal static unsafe IntAllocator* CastToLp2(LpSource* self) => (IntAllocator*)self;

	/// <summary>
	/// True when the first 8 bytes are zero, meaning the stored pointer is null; the second
	/// argument is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNullDu(Block16D* _Left, void* unused)
	{
		return *(long*)_Left == 0L;
	}

	/// <summary>
	/// The reverse of IsNullDu on its own type: any non-zero stored value counts as set.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNonNullDw(NullableRef* _Left, void* unused)
	{
		if (*(long*)_Left == 0L)
		{
			return false;
		}
		return true;
	}

	internal static unsafe VqNode* ReturnVq(VqNode* _Val) => _Val;

	internal static unsafe CGmPoint* ReturnCGmPoint(CGmPoint* _Arg) => _Arg;

	internal static unsafe IpNode* ReturnIp(IpNode* _Val) => _Val;

	internal static unsafe int* ReturnIntPtr(int* _Arg) => _Arg;

	internal static unsafe KlNode* ReturnKlAlt(KlNode* _Val) => _Val;

	internal static unsafe FkNode* ReturnFkAlt(FkNode* _Val) => _Val;
	/// <summary>
	/// Empty body: the points between _First and _Last are not destroyed and _Al is not used.
	/// </summary>
	internal static unsafe void NoOpDestroyCGmPoints(CGmPoint* _First, CGmPoint* _Last, Allocator* _Al)
	{
	}

	internal static unsafe Record16Bytes77* ReturnGt(Record16Bytes77* _Val) => _Val;
	internal static unsafe void NoOpDestroyInts(int* _First, int* _Last, IntAllocator* _Al)
	{
	}

	internal static unsafe Record16Bytes80* ReturnGx(Record16Bytes80* _Val) => _Val;

	internal static unsafe Record16Bytes81* ReturnFz(Record16Bytes81* _Val) => _Val;

	internal static unsafe Record16Bytes81* ReturnFzAlt(Record16Bytes81* _Val) => _Val;

	/// <summary>
	/// Copies the stored node address into a Record8Bytes73, so both handles refer to the same
	/// node.
	/// </summary>
	internal static unsafe Record8Bytes73* CopyVeToVs(Blob101Size8* self, Record8Bytes73* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal static unsafe Allocator* ReturnVn(Allocator* self) => self;

	internal static unsafe IntAllocator* ReturnLpAlt(IntAllocator* self) => self;

	internal static unsafe LongComparer* CastToHb(Blob009Size16* self) => (LongComparer*)self;

	/// <summary>
	/// Strict less-than on two longs, so equal values return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsLessLong(LongComparer* self, long* _Left, long* _Right)
	{
		return *_Left < *_Right;
	}

	internal static unsafe LongComparer* CastToHbAlt(Blob010Size16* self) => (LongComparer*)self;

	internal static unsafe Blob122Size64* AllocateFy(FyAllocator* self, ulong _Count)
	{
		// This ceiling matches the 64-byte element size, so _Count * 64 stays within the ulong
		// range.
		if (_Count > 288230376151711743uL)
		{
			jzl();
		}
		ulong byteCount = _Count * 64;
		void* result;
		if (byteCount >= 4096)
		{
			result = krs(byteCount);
		}
		else if (byteCount != 0)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (Blob122Size64*)result;
	}

	internal static unsafe Record8Bytes73* BindVs(Record8Bytes73* self, Blob122Size64* node, Record16Bytes81* tree)
	{
		*(long*)self = (long)node;
		return self;
	}

	internal static unsafe LongComparer* CastToHbJw(HbSourceJw* self) => (LongComparer*)self;

	internal static unsafe LongComparer* CastToHbIw(HbSourceIw* self) => (LongComparer*)self;

	internal static unsafe Block24M* ReturnFi(Block24M* _Arg) => _Arg;

	internal static unsafe VgNode* ReturnVg(VgNode* _Arg) => _Arg;

	internal static unsafe CGmPoint* ReturnCGmPointAlt(CGmPoint* _Arg) => _Arg;

	internal static unsafe int* ReturnIntAlt(int* _Arg) => _Arg;

	/// <summary>
	/// Reinterprets the node start as a long, so the value read is the one at offset 0 of the node.
	/// </summary>
	internal static unsafe long* LongFromKl(KlNode* _Val) => (long*)_Val;

	internal static unsafe long* LongFromFk(FkNode* _Val) => (long*)_Val;
	/// <summary>
	/// delete receives 64, the size of one element.
	/// </summary>
	internal static unsafe void DeallocateFy(FyAllocator* _Al, Blob122Size64* _Ptr)
	{
		delete((void*)_Ptr, 64uL);
	}

	internal static unsafe int* ReturnIntPtrAlt(int* _Ptr) => _Ptr;

	internal static unsafe IntAllocator* ReturnLpThird(IntAllocator* _Arg) => _Arg;

	/// <summary>
	/// Swap for int pointers: the old value is returned and the new one is stored.
	/// </summary>
	internal static unsafe int* ExchangeIntPtr(int** _Val, void** _New_val)
	{
		long result = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (int*)result;
	}

	/// <summary>
	/// SpecialName marks this as an operator-style method; it returns self and copies nothing from
	/// other.
	/// </summary>
	[SpecialName]
	internal static unsafe IntAllocator* SetLpSlot(IntAllocator* self, IntAllocator* other) => self;
	internal static unsafe void NoOpCGmPointRange(Block24B* self, CGmPoint* first, CGmPoint* last)
	{
	}

	/// <summary>
	/// Element ceiling for 24-byte points; multiplied by 24 it still fits in a ulong.
	/// </summary>
	internal static unsafe ulong MaxCGmPointCount(Block24B* self) => 768614336404564650uL;
	internal static unsafe void NoOpIntRange(Block24M* self, int* first, int* last)
	{
	}

	/// <summary>
	/// Element ceiling for 4-byte ints; multiplied by 4 it still fits in a ulong.
	/// </summary>
	internal static unsafe ulong MaxIntCount(Block24M* self) => 4611686018427387903uL;

	internal static unsafe Allocator* CastToVn3(Block24B* self) => (Allocator*)self;

	internal static unsafe ulong MaxVnCount(Allocator* allocator) => 768614336404564650uL;

	internal static unsafe IntAllocator* CastToLp3(Block24M* self) => (IntAllocator*)self;

	/// <summary>
	/// Returns self; _Al is not read.
	/// </summary>
	internal static unsafe IntAllocator* ReturnLpFromAllocator(IntAllocator* self, IntAllocator* _Al) => self;

	internal static unsafe ulong MaxLpCount(IntAllocator* allocator) => 4611686018427387903uL;

	internal static unsafe Allocator* CastToVn4(CGmPointSource* self) => (Allocator*)self;

	/// <summary>
	/// Reinterprets the same address as an IntAllocator without reading it.
	/// </summary>
	internal static unsafe IntAllocator* CastToLp4(LpSource* self) => (IntAllocator*)self;

	internal static unsafe CGmPoint* ReturnCGmPointThird(CGmPoint* _Ptr) => _Ptr;

}
