/*
 * Provides low-level support routines for a mixed native and managed module. The pointer helpers
 * pass, read, store, copy and exchange raw pointers, and they cast between layout types. The
 * allocation helpers size and allocate arrays of element and pair pointers, and they free
 * fixed-size blocks through the native sized `delete`. The Revit helpers find the active UI view,
 * collect room outline lines and grow a bounding box. A recursive search walks a window tree to
 * pick dialog buttons by their left edge. The remaining methods manage module load and unload
 * through the shared static flags `jvc`, `jvf`, `jvi`, `jvd`, `InitState` and
 * `RegisteredHandlers`.
 */
using ZenvaTo;
using RalreRen;
using System;
using DrareRex;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using NativeLayouts;

internal partial class Module1
{
	/// <summary>
	/// Sized native delete exported by RalreRenNative. Callers must pass the same byte size the
	/// block was allocated with. SuppressUnmanagedCodeSecurity skips the per-call security stack
	/// walk.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("RalreRenNative", EntryPoint = "delete")]
	internal unsafe static extern void delete(void* ptr, ulong size);

	/// <summary>
	/// Returns its argument unchanged. The many Pass, PassThrough and Identity helpers below do the
	/// same for their own pointer types.
	/// </summary>
	internal unsafe static ClashElement** ElementPtrIdentity(ClashElement** _Arg)
	{
		return _Arg;
	}

	internal unsafe static azp* AzpIdentity(azp* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Frees a block by handing the fixed size of 128 bytes to the native delete. The allocator
	/// argument is not read.
	/// </summary>
	internal unsafe static void FreeAbbBlock(abk* _Al, Record128Bytes03* _Ptr)
	{
		delete(_Ptr, 128uL);
	}

	internal unsafe static void FreeAyqBlock56(azb* _Al, Record56Bytes05* _Ptr)
	{
		delete(_Ptr, 56uL);
	}

	internal unsafe static azd* AzdIdentity(azd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashElement*** ElementPtrPtrIdentity(ClashElement*** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashElement** ReadElementPtr(ClashElement*** _It)
	{
		return *_It;
	}

	internal unsafe static ClashElement** ReadElementPtrValue(ClashElement*** _Val)
	{
		return *_Val;
	}

	/// <summary>
	/// Writes the address `value` itself, not the pointer it points to, into the first 8 bytes of
	/// `self`, then returns `self` so calls can be chained.
	/// </summary>
	internal unsafe static Block8A* AssignElementPtr(Block8A* self, ClashElement** value)
	{
		*(long*)self = (long)value;
		return self;
	}

	internal unsafe static void FreeAysBlock(azg* _Al, Blob120Size64* _Ptr)
	{
		delete(_Ptr, 64uL);
	}

	internal unsafe static ClashPair** PairPtrIdentity(ClashPair** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashPair** PairPtrPass(ClashPair** _Arg)
	{
		return _Arg;
	}

	internal unsafe static azc* AzcIdentity(azc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static azh* AzhIdentity(azh* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void CopyAbbPtr(Record128Bytes03** _Obj, Record128Bytes03** source)
	{
		*_Obj = *source;
	}

	internal unsafe static void CopyAyqPtr(Record56Bytes05** _Obj, Record56Bytes05** source)
	{
		*_Obj = *source;
	}

	internal unsafe static void CopyAysPtr(Blob120Size64** _Obj, Blob120Size64** source)
	{
		*_Obj = *source;
	}

	internal unsafe static void NoOpAysPtr(Blob120Size64** _Obj)
	{
	}

	/// <summary>
	/// Works as an exchange. It returns the old pointer held in `_Val` and stores the pointer read
	/// from `_New_val`, which it reinterprets from `void**`.
	/// </summary>
	internal unsafe static Blob120Size64* ExchangeAysPtr(Blob120Size64** _Val, void** _New_val)
	{
		Blob120Size64* result = *_Val;
		*_Val = *(Blob120Size64**)_New_val;
		return result;
	}

	internal unsafe static azd* AzdPass(azd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashElement** ExchangeElementPtr(ClashElement*** _Val, void** _New_val)
	{
		ClashElement** result = *_Val;
		*_Val = *(ClashElement***)_New_val;
		return result;
	}

	/// <summary>
	/// Same as AllocateElements, except that the count is read through a pointer.
	/// </summary>
	internal unsafe static ClashElement** AllocateElementsFromCount(azd* _Al, ulong* _Count)
	{
		return AllocateElements(_Al, *_Count);
	}

	internal unsafe static void NoOpBaf(Record24Bytes124* self)
	{
	}

	internal unsafe static abk* AbkPass(abk* self)
	{
		return self;
	}

	internal unsafe static azb* AzbPass(azb* self)
	{
		return self;
	}

	internal unsafe static void NoOpAyaRange(Block24D* self, ClashElement** first, ClashElement** last)
	{
	}

	/// <summary>
	/// Allocates room for `_Count` pointers of 8 bytes each. The result must later be freed with
	/// the matching size.
	/// </summary>
	internal unsafe static ClashElement** AllocateElements(azd* allocator, ulong _Count)
	{
		// The value 2305843009213693951 is the largest count whose product with 8 still fits in a
		// ulong. Larger counts go to `jzl` before the multiply.
		if (_Count > 2305843009213693951uL)
		{
			jzl();
		}
		ulong byteCount = _Count * 8;
		// Large requests of 4096 bytes or more go through `krs` and smaller nonzero ones through
		// `@new`. A count of zero yields null. For example, 600 elements give 4800 bytes and use
		// `krs`, while 3 elements give 24 bytes and use `@new`.
		void* result = ((byteCount >= 4096) ? krs(byteCount) : ((byteCount != 0) ? @new(byteCount) : null));
		return (ClashElement**)result;
	}

	/// <summary>
	/// Orders two slots by the addresses they hold, not by the elements those addresses point to.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ElementPtrLess(azh* self, ClashElement** _Left, ClashElement** _Right)
	{
		return *_Left < *_Right;
	}

	internal unsafe static azh* CastToAzh(Blob008Size16* self)
	{
		return (azh*)self;
	}

	internal unsafe static azg* AzgPass(azg* self)
	{
		return self;
	}

	internal unsafe static void NoOpPairRange(PublicBlock24B* self, ClashPair** first, ClashPair** last)
	{
	}

	/// <summary>
	/// Returns the same limit that AllocatePairs checks before it multiplies by 8.
	/// </summary>
	internal unsafe static ulong MaxPairCount(PublicBlock24B* self)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static azh* CastToAzhFromAzu(azu* self)
	{
		return (azh*)self;
	}

	internal unsafe static azl* CastToAzl(PublicBlock24B* self)
	{
		return (azl*)self;
	}

	internal unsafe static ulong MaxPairCountAzl(azl* allocator)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static azl* CastToAzlFromAzm(azm* self)
	{
		return (azl*)self;
	}

	internal unsafe static void CopyElementPtr(ClashElement** _Obj, ClashElement** source)
	{
		*_Obj = *source;
	}

	internal unsafe static ClashElement** ElementPtrPass(ClashElement** _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void StoreElementPtr(azd* allocator, ClashElement** _Ptr, ClashElement** value)
	{
		*_Ptr = *value;
	}

	internal unsafe static ClashElement** ReadElementPtrIterator(ClashElement*** _It)
	{
		return *_It;
	}

	internal unsafe static Record128Bytes03* ExchangeAbbPtr(Record128Bytes03** _Val, Record128Bytes03** _New_val)
	{
		Record128Bytes03* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	internal unsafe static Record56Bytes05* ExchangeAyqPtr(Record56Bytes05** _Val, Record56Bytes05** _New_val)
	{
		Record56Bytes05* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	internal unsafe static void FreeAyqBlock(azb* _Al, Record56Bytes05* _Ptr)
	{
		delete(_Ptr, 56uL);
	}

	internal unsafe static void NoOpAyqPtr(Record56Bytes05** _Obj)
	{
	}

	internal unsafe static ClashElement*** ElementPtrPtrPass(ClashElement*** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashElement** CastToElementPtr(ayn* _Val)
	{
		return (ClashElement**)_Val;
	}

	internal unsafe static Blob120Size64** AysPtrPass(Blob120Size64** _Arg)
	{
		return _Arg;
	}

	internal unsafe static Block8A* AssignElementPtrThis(Block8A* self, ClashElement** _This_arg)
	{
		*(long*)self = (long)_This_arg;
		return self;
	}

	internal unsafe static Block8A* BaePass(Block8A* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void CopyAysPtrFromAys(Blob120Size64** _Obj, Blob120Size64** source)
	{
		*_Obj = *source;
	}

	internal unsafe static Blob120Size64** AysPtrPassThrough(Blob120Size64** _Arg)
	{
		return _Arg;
	}

	internal unsafe static Blob120Size64* ExchangeAysPtrPair(Blob120Size64** _Val, Blob120Size64** _New_val)
	{
		Blob120Size64* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	internal unsafe static void CopyPairPtr(ClashPair** _Obj, ClashPair** source)
	{
		*_Obj = *source;
	}

	internal unsafe static ClashPair** AllocatePairsFromCount(azl* _Al, ulong* _Count)
	{
		return AllocatePairs(_Al, *_Count);
	}

	internal unsafe static ClashPair** PairPtrPassThrough(ClashPair** _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void StorePairPtr(azl* allocator, ClashPair** _Ptr, ClashPair** value)
	{
		*_Ptr = *value;
	}

	internal unsafe static ClashPair** ReadPairPtrIterator(ClashPair*** _It)
	{
		return *_It;
	}

	internal unsafe static void AssignPairPtr(ClashPair** _Obj, ClashPair** source)
	{
		*_Obj = *source;
	}

	internal unsafe static void StorePairPtrFromAzl(azl* allocator, ClashPair** _Ptr, ClashPair** value)
	{
		*_Ptr = *value;
	}

	internal unsafe static Record56Bytes05** AyqPtrPass(Record56Bytes05** _Val)
	{
		return _Val;
	}

	internal unsafe static Record56Bytes05** AyqPtrPassThrough(Record56Bytes05** _Arg)
	{
		return _Arg;
	}

	internal unsafe static Blob120Size64** AysPtrPassAgain(Blob120Size64** _Val)
	{
		return _Val;
	}

	internal unsafe static ClashElement*** ElementPtrPtrPassThrough(ClashElement*** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void NoOpBak(Record24Bytes125* self)
	{
	}

	internal unsafe static void ReleaseBal(Record16Bytes27* self)
	{
		rjj((bam*)self);
	}

	internal unsafe static Block16E* CastToAzo(azp* _Val)
	{
		return (Block16E*)_Val;
	}

	internal unsafe static ClashElement** CastToElementPtrFromAyc(ayc* _Val)
	{
		return (ClashElement**)_Val;
	}

	internal unsafe static ClashPair** AllocatePairs(azl* allocator, ulong _Count)
	{
		if (_Count > 2305843009213693951uL)
		{
			jzl();
		}
		ulong byteCount = _Count * 8;
		void* result = ((byteCount >= 4096) ? krs(byteCount) : ((byteCount != 0) ? @new(byteCount) : null));
		return (ClashPair**)result;
	}

	internal unsafe static void ReleaseBap(Record16Bytes49* self)
	{
		rjj((bam*)self);
	}

	/// <summary>
	/// 329406144173384850 equals the largest ulong divided by 56, rounded down. It matches the
	/// 56-byte blocks freed through the `azb` allocator.
	/// </summary>
	internal unsafe static ulong MaxAykCount(Blob026Size16* self)
	{
		return 329406144173384850uL;
	}

	internal unsafe static azb* CastToAzb(Blob026Size16* self)
	{
		return (azb*)self;
	}

	internal unsafe static ulong MaxAzbCount(azb* allocator)
	{
		return 329406144173384850uL;
	}

	internal unsafe static azb* CastToAzbFromAzi(azi* self)
	{
		return (azb*)self;
	}

	internal unsafe static ClashElement** ElementPtrPassThroughAgain(ClashElement** _Val)
	{
		return _Val;
	}

	internal unsafe static Blob099Size8* AymPass(Blob099Size8* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the value stored at `_This_arg` into `self`. ConstructBaeFromElement instead stores
	/// the address `_This_arg` itself.
	/// </summary>
	internal unsafe static Block8B* ConstructAzvFromElement(Block8B* self, _Exact_args_t tag, ClashElement** _This_arg)
	{
		*(long*)self = *(long*)_This_arg;
		return self;
	}

	/// <summary>
	/// Like ConstructAzvFromElement, this copies the pointed-to value. ConstructBatFromElement
	/// below stores the address instead.
	/// </summary>
	internal unsafe static Record8Bytes100* ConstructBaqFromElement(Record8Bytes100* self, ClashElement** _Arg)
	{
		*(long*)self = *(long*)_Arg;
		return self;
	}

	internal unsafe static Blob117Size8* AygPass(Blob117Size8* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void NoOpAyhBlock(azb* allocator, ayh* _Ptr)
	{
	}

	internal unsafe static Block8A* ConstructBaeFromElement(Block8A* self, _Exact_args_t tag, ClashElement** _This_arg)
	{
		*(long*)self = (long)_This_arg;
		return self;
	}

	internal unsafe static Blob120Size64** AysPtrPassOnce(Blob120Size64** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ClashPair** PairPtrPassOnce(ClashPair** _Val)
	{
		return _Val;
	}

	internal unsafe static ClashPair** ReadPairPtr(ClashPair*** _Val)
	{
		return *_Val;
	}

	internal unsafe static Record56Bytes05* ExchangeAyqPtrValue(Record56Bytes05** _Val, void** _New_val)
	{
		Record56Bytes05* result = *_Val;
		*_Val = *(Record56Bytes05**)_New_val;
		return result;
	}

	/// <summary>
	/// Returns whatever `rlf` reports for the two operands. AzoEquals below makes the same call.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AzoLessEqual(azc* self, Block16E* _Left, Block16E* _Right)
	{
		return rlf(_Left, _Right);
	}

	internal unsafe static azc* CastToAzc(Blob026Size16* self)
	{
		return (azc*)self;
	}

	internal unsafe static azc* CastToAzcFromAzt(azt* self)
	{
		return (azc*)self;
	}

	internal unsafe static ClashElement** ElementPtrPassOnce(ClashElement** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void StoreElementPtrFromAzd(azd* allocator, ClashElement** _Ptr, ClashElement** value)
	{
		*_Ptr = *value;
	}

	internal unsafe static Block16E* CastToAzo(ayh* _Val)
	{
		return (Block16E*)_Val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AzoEquals(Block16E* _Left, Block16E* _Right)
	{
		return rlf(_Left, _Right);
	}

	internal unsafe static Record56Bytes05** AyqPtrPassAgain(Record56Bytes05** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void CopyAyqPtrFromAyq(Record56Bytes05** _Obj, Record56Bytes05** source)
	{
		*_Obj = *source;
	}

	internal unsafe static Record56Bytes05** AyqPtrPassOnce(Record56Bytes05** _Arg)
	{
		return _Arg;
	}

	internal unsafe static Record8Bytes99* ConstructBatFromElement(Record8Bytes99* self, ClashElement** _Arg)
	{
		*(long*)self = (long)_Arg;
		return self;
	}

	/// <summary>
	/// Reads back the 8-byte word written by AssignElementPtr or ConstructBaeFromElement.
	/// </summary>
	internal unsafe static ClashElement** ReadBaeValue(Block8A* _Tuple)
	{
		return *(ClashElement***)_Tuple;
	}

	internal unsafe static Block8A* BaePassThrough(Block8A* _Arg)
	{
		return _Arg;
	}

	internal unsafe static Block8B* CastToAzv(Block16E* self)
	{
		return (Block8B*)self;
	}

	internal unsafe static Block24D* AyaPass(Block24D* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Compares the two stored 64-bit words as unsigned values, so addresses with the top bit set
	/// sort above all others.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AzvLess(Block8B* self, Block8B* _Right)
	{
		return (ulong)*(long*)self < (ulong)*(long*)_Right;
	}

	internal unsafe static CopyAssignHelper* CastToDp(Block8B* self)
	{
		return (CopyAssignHelper*)self;
	}

	/// <summary>
	/// Allocates nothing. It returns `_Where` so the caller can build the object at that address.
	/// The other PlacementNew overloads behave the same way.
	/// </summary>
	internal unsafe static void* PlacementNew(ulong size, void* _Where, ak.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, bg.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, aj.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Matches the open UI views against the document's active view by view id. It returns the
	/// first match, or null when none of the open views shows the active view.
	/// </summary>
	internal static Autodesk.Revit.UI.UIView FindActiveUIView(Autodesk.Revit.UI.UIDocument uidoc)
	{
		Autodesk.Revit.DB.View activeView = uidoc.Document.ActiveView;
		IList<Autodesk.Revit.UI.UIView> openUIViews = uidoc.GetOpenUIViews();
		Autodesk.Revit.UI.UIView result = null;
		using (IEnumerator<Autodesk.Revit.UI.UIView> enumerator = openUIViews.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Autodesk.Revit.UI.UIView current = enumerator.Current;
				if (current.ViewId.Equals(activeView.Id))
				{
					result = current;
					break;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Depth-first search for the second button from the left in a three-button dialog. The result
	/// is left in `finishNode`.
	/// </summary>
	internal static void FindOkButtonNode(WindowTreeNode inNode, ref WindowTreeNode finishNode)
	{
		// Once a match has a nonzero Hwnd, every remaining call returns at once. The caller must
		// therefore start with a node whose Hwnd is zero.
		if (finishNode.Hwnd != IntPtr.Zero)
		{
			return;
		}
		string className = inNode.WindowClassName.ToUpper();
		// "#32770" is the Windows dialog-box window class. Class names are upper-cased, so the
		// BUTTON check ignores case.
		if (inNode.Nodes.Count == 3 && className.Contains("#32770"))
		{
			SortedList<int, WindowTreeNode> sortedList = new SortedList<int, WindowTreeNode>();
			bool allButtons = true;
			foreach (WindowTreeNode item in inNode.Nodes)
			{
				// A child that is not a button, or two children sharing the same left edge, rules
				// this node out. The search then falls through to the node's children.
				if (!item.WindowClassName.ToUpper().Contains("BUTTON") || sortedList.ContainsKey(item.WindowRec.left))
				{
					allButtons = false;
					break;
				}
				sortedList.Add(item.WindowRec.left, item);
			}
			if (allButtons)
			{
				// Buttons are visited in order of left coordinate. With left edges 300, 100 and
				// 200, the order is 100, 200, 300, and the button at 200 is taken.
				int buttonIndex = 0;
				using (IEnumerator<KeyValuePair<int, WindowTreeNode>> enumerator = sortedList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<int, WindowTreeNode> current = enumerator.Current;
						buttonIndex++;
						if (buttonIndex == 2)
						{
							finishNode = current.Value;
							break;
						}
					}
					return;
				}
			}
		}
		// Reached only when this node is not a qualifying dialog.
		foreach (WindowTreeNode childNode in inNode.Nodes)
		{
			FindOkButtonNode(childNode, ref finishNode);
		}
	}

	/// <summary>
	/// Same search as FindOkButtonNode, but it takes the third button from the left, the rightmost
	/// one. With left edges 100, 200 and 300, that is the button at 300.
	/// </summary>
	internal static void FindCancelButtonNode(WindowTreeNode inNode, ref WindowTreeNode cancelNode)
	{
		if (cancelNode.Hwnd != IntPtr.Zero)
		{
			return;
		}
		string className = inNode.WindowClassName.ToUpper();
		if (inNode.Nodes.Count == 3 && className.Contains("#32770"))
		{
			SortedList<int, WindowTreeNode> sortedList = new SortedList<int, WindowTreeNode>();
			bool allButtons = true;
			foreach (WindowTreeNode item in inNode.Nodes)
			{
				if (!item.WindowClassName.ToUpper().Contains("BUTTON") || sortedList.ContainsKey(item.WindowRec.left))
				{
					allButtons = false;
					break;
				}
				sortedList.Add(item.WindowRec.left, item);
			}
			if (allButtons)
			{
				int buttonIndex = 0;
				using (IEnumerator<KeyValuePair<int, WindowTreeNode>> enumerator = sortedList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<int, WindowTreeNode> current = enumerator.Current;
						buttonIndex++;
						if (buttonIndex == 3)
						{
							cancelNode = current.Value;
							break;
						}
					}
					return;
				}
			}
		}
		foreach (WindowTreeNode childNode in inNode.Nodes)
		{
			FindCancelButtonNode(childNode, ref cancelNode);
		}
	}

	/// <summary>
	/// Grows `bb` in place so that it contains `p`. For example, Min (0,0,0), Max (1,1,1) and p
	/// (2,-1,0.5) give Min (0,-1,0) and Max (2,1,1).
	/// </summary>
	internal static void ExpandBoundingBox(Autodesk.Revit.DB.BoundingBoxXYZ bb, Autodesk.Revit.DB.XYZ p)
	{
		// Min and Max are replaced with new points rather than having their coordinates changed.
		bb.Min = new Autodesk.Revit.DB.XYZ(Math.Min(bb.Min.X, p.X), Math.Min(bb.Min.Y, p.Y), Math.Min(bb.Min.Z, p.Z));
		bb.Max = new Autodesk.Revit.DB.XYZ(Math.Max(bb.Max.X, p.X), Math.Max(bb.Max.Y, p.Y), Math.Max(bb.Max.Z, p.Z));
	}

	/// <summary>
	/// Returns null for a null element or for any element type other than Room, Space or Area.
	/// Otherwise it returns the list of lines, which may be empty.
	/// </summary>
	internal static List<Autodesk.Revit.DB.Line> GetRoomOutlineLines(Autodesk.Revit.DB.Element ele, Autodesk.Revit.DB.View view)
	{
		if (ele == null)
		{
			return null;
		}
		// The type must match exactly, so subclasses of these three types also return null.
		bool notRoom = ele.GetType() != typeof(Autodesk.Revit.DB.Architecture.Room);
		if (notRoom)
		{
			bool notSpace = ele.GetType() != typeof(Autodesk.Revit.DB.Mechanical.Space);
			if (notSpace)
			{
				bool notArea = ele.GetType() != typeof(Autodesk.Revit.DB.Area);
				if (notArea)
				{
					return null;
				}
			}
		}
		List<Autodesk.Revit.DB.Line> list = new List<Autodesk.Revit.DB.Line>();
		// Geometry is taken in the given view and includes objects that are not visible.
		Autodesk.Revit.DB.Options options = new Autodesk.Revit.DB.Options();
		options.View = view;
		options.IncludeNonVisibleObjects = true;
		using (IEnumerator<Autodesk.Revit.DB.GeometryObject> enumerator = ele.get_Geometry(options).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// Keeps only top-level Line objects. Arcs, other curves and anything nested inside
				// geometry instances are skipped.
				Autodesk.Revit.DB.Line line = enumerator.Current as Autodesk.Revit.DB.Line;
				bool isLine = line != null;
				if (isLine)
				{
					list.Add(line);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Placement form of delete. It does nothing, because PlacementNew allocated nothing.
	/// </summary>
	internal unsafe static void delete(void* pointer, void* place, av.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, av.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Returns 2^-52, the gap between 1.0 and the next larger double.
	/// </summary>
	internal static double MachineEpsilon()
	{
		return 2.220446049250313E-16;
	}

	/// <summary>
	/// Stores the address `handle` itself into the first 8 bytes of `self`.
	/// </summary>
	internal unsafe static ZenvaTo.bh.__l2.bbg* AssignBbgFromAcr(ZenvaTo.bh.__l2.bbg* self, g.GeomHandle* handle)
	{
		*(long*)self = (long)handle;
		return self;
	}

	/// <summary>
	/// Copies 64 bytes from `matrix` to `self`. Because memmove allows overlapping regions, passing
	/// the same pointer twice is valid.
	/// </summary>
	[SpecialName]
	internal unsafe static ggp.bbw* CopyMatrix(ggp.bbw* self, ggp.bbw* matrix)
	{
		memmove((void*)self, (void*)matrix, 64uL);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BcdNotEqual(bcd* self, bcd* _Right)
	{
		// Two of these 8-byte words are equal only when they hold the same address.
		return !(*(long*)self == *(long*)_Right);
	}

	/// <summary>
	/// Moves the stored address forward by 24 bytes, which is one step over a 24-byte element.
	/// </summary>
	internal unsafe static bcd* AdvanceBcd(bcd* self)
	{
		*(long*)self += 24L;
		return self;
	}

	internal unsafe static ggp.ads* ReadBcdAds(bcd* self)
	{
		return *(ggp.ads**)self;
	}

	internal unsafe static bcc* CopyAdzToBcc(Block24L* source, bcc* target)
	{
		*(long*)target = *(long*)source;
		return target;
	}

	internal unsafe static bcc* ConstructBccFromAds(bcc* self, ggp.ads* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal unsafe static ggp.bbw* CopyMatrixPassThrough(ggp.bbw* self, ggp.bbw* m)
	{
		memmove((void*)self, (void*)m, 64uL);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BcdEquals(bcd* self, bcd* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal unsafe static bcd* ConstructBcdFromAds(bcd* self, ggp.ads* _Parg, _Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal unsafe static void NoOpBcdPair(bcd* self, bcd* _Right)
	{
	}

	/// <summary>
	/// Swaps the two ints through a temporary. This also works when both pointers refer to the same
	/// int.
	/// </summary>
	internal unsafe static void SwapInts(int* _Left, int* _Right)
	{
		int leftValue = *_Left;
		*_Left = *_Right;
		*_Right = leftValue;
	}

	internal unsafe static afb* AfbPass(afb* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// The comparison is strict, so a value exactly equal to `eps` is not near zero. A NaN value
	/// returns false. For example, -1e-17 with eps 2.22e-16 returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNearZero(double* typeData, double eps)
	{
		return Math.Abs(*typeData) < eps;
	}

	[SpecialName]
	internal unsafe static ZenvaTo.bh.__l2.bbg* CopyBbg(ZenvaTo.bh.__l2.bbg* self, ZenvaTo.bh.__l2.bbg* other)
	{
		*(long*)self = *(long*)other;
		return self;
	}

	internal unsafe static void NoOpIntRange(int** _First, int** _Last)
	{
	}

	internal unsafe static int** IntPtrPass(int** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, ay.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, ad.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// These helpers always throw and never return. This one keeps the primary exception and the
	/// later nested one together.
	/// </summary>
	internal static void ThrowNestedModuleLoadError(Exception innerException, Exception nestedException)
	{
		throw new k.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadError(string errorMessage)
	{
		throw new k.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadErrorWithInner(string errorMessage, Exception innerException)
	{
		throw new k.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		k.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Returns false while the recorded DllMain reason is 0 or 1, which are process detach and
	/// process attach in the Windows convention. It returns true for any other reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		switch (__scrt_native_dllmain_reason)
		{
			case 0u:
			case 1u:
				return false;
		}
		return true;
	}

	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Returns true when `rob()` holds and `jvc` is unset, or when `roc()` holds, `jvi` is unset
	/// and native startup is still uninitialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool IsNativeStartupPending()
	{
		if (rob() && !jvc)
		{
			return true;
		}
		if ((roc() && !jvi) && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
		{
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeInitialized()
	{
		return jva;
	}

	/// <summary>
	/// Setting this to zero makes OnProcessUnload skip its work.
	/// </summary>
	internal static void ResetRegisteredHandlers()
	{
		RegisteredHandlers = 0;
	}

	/// <summary>
	/// Clearing InitState re-arms OnProcessUnload, whose exchange only proceeds from zero.
	/// </summary>
	internal static void ResetUnloadStarted()
	{
		InitState = 0;
	}

	internal static void ResetIsInitialized()
	{
		IsInitialized = false;
	}

	internal static void ResetInitProgress()
	{
		InitProgress = k.Progress.NotStarted;
	}

	internal static void ResetExitProgress()
	{
		ExitProgress = k.Progress.NotStarted;
	}

	internal static void ResetRegisterProgress()
	{
		ProgressFour = k.Progress.NotStarted;
	}

	internal static void ResetShutdownProgress()
	{
		ProgressTwo = k.Progress.NotStarted;
	}

	/// <summary>
	/// Stores the failure message in the handle slot of `self`, then calls `rof()`.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void OnDefaultAppDomainLoadFailed(k.LanguageSupport* self)
	{
		SetHandleTarget((GcHandleSlot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		rof();
	}

	/// <summary>
	/// Stores the message first and then adds OnProcessUnload as an unload handler.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void OnUnloadRegistrationFailed(k.LanguageSupport* self)
	{
		SetHandleTarget((GcHandleSlot*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new EventHandler(OnProcessUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callback and clears `jvc`. It then calls `_cexit` at most once per setting of
	/// `jvf`. After this, IsNativeStartupPending can report pending again through its second
	/// clause.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int RunNativeExitCallbacks(void* cookie)
	{
		_exit_callback();
		jvc = false;
		// `jvf` is cleared after `_cexit`, so a repeated call does not run `_cexit` twice.
		if (jvf)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			jvf = false;
		}
		jvi = false;
		return 0;
	}

	/// <summary>
	/// Runs only when handlers are registered. Interlocked.Exchange moves InitState from 0 to 1
	/// atomically, so only the first unload event proceeds and any duplicates are ignored.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnProcessUnload(object sender, EventArgs e)
	{
		if (RegisteredHandlers != 0 && Interlocked.Exchange(ref InitState, 1) == 0)
		{
			// The app exit callback runs on every pass, but `rox()` runs only for the caller whose
			// decrement brings `jvd` to zero.
			bool reachedZero = Interlocked.Decrement(ref jvd) == 0;
			RunAppExitCallback();
			if (reachedZero)
			{
				rox();
			}
		}
	}

	/// <summary>
	/// Performs the same decrement and callback as OnProcessUnload, without the InitState gate. Any
	/// exception raised along the way is wrapped together with `innerException` and rethrown.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void HandleUnloadFailure(k.LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool reachedZero = Interlocked.Decrement(ref jvd) == 0;
			RunAppExitCallback();
			if (reachedZero)
			{
				rox();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadError(innerException, nestedException);
		}
		catch
		{
			// This catch handles throws that are not Exception objects, so no nested exception is
			// available and null is passed.
			ThrowNestedModuleLoadError(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC handle stored at `self`. ShutdownLanguageSupport frees it, and the two
	/// calls must be paired.
	/// </summary>
	[SecurityCritical]
	internal unsafe static k.LanguageSupport* InitializeLanguageSupport(k.LanguageSupport* self)
	{
		AllocHandle((GcHandleSlot*)self);
		return self;
	}

	[SecurityCritical]
	internal unsafe static void ShutdownLanguageSupport(k.LanguageSupport* self)
	{
		FreeHandle((GcHandleSlot*)self);
	}
}
