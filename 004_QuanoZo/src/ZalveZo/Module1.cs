/*
 * Provides low-level helpers that manage a growable array of 24-byte CGmPoint elements and a
 * wide-character string that switches between an inline buffer and a separate allocation. It also
 * holds scene-level helpers that gather, compare, match and inflate MEP data for SH instances, and
 * that snap, search and merge nodes by closeness. The point helpers hand the same pointer back
 * under different types, so the allocator and the element storage share one address with their
 * container. The string helpers read the stored capacity and size through accessor calls and keep
 * the capacity at 7 or more. The node helpers compare nodes only by the value bre returns against
 * fixed thresholds.
 */
namespace ZalveZo
{
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Frees the storage of _Count points, 24 bytes each, through ReleasePointStorage. _Count must
    /// match the count used by AllocatePoints.
    /// </summary>
    internal static unsafe void DeallocatePoints(std.hr* self, CGmPoint* _Ptr, ulong _Count) { ReleasePointStorage((std.hv*)self, _Ptr, _Count); }

    internal static unsafe std.hu* GetPointValConst(std.hq* self) { std.hu* result = PointValFromPairConst((std.ht*)self); return result; }

    internal static unsafe std.hu* GetPointVal(std.hq* self) { std.hu* result = PointValFromPair((std.ht*)self); return result; }

    internal static unsafe void OrphanPointIterators(std.hq* self) { bjk((std._Container_base0*)GetPointVal(self)); }
    /// <summary>
    /// Grows capacity by half of its current value, then raises the result to at least _Count. For
    /// example, capacity 10 gives 15, and a request for 20 gives 20.
    /// </summary>
    internal static unsafe ulong CalculatePointGrowth(std.hp* self, ulong _Count)
    {
        ulong num;
        ulong num2;
        num = GetPointCapacity(self);
        // When capacity plus half of it would pass the maximum size, the half-step is dropped and
        // num2 is 0, so the check below makes _Count the result.
        num2 = (GetPointMaxSize(self) - num / 2ul < num) ? 0ul : num + num / 2ul;
        num = num2;
        if (num < _Count) {
            num = _Count;
        }

        num2 = num;
        return num2;
    }

    internal static unsafe void DestroyPoints(std.hp* self, CGmPoint* _First, CGmPoint* _Last) { DestroyPointRange(_First, _Last, bmi((std.hq*)self)); }
    internal static unsafe ulong GetPointMaxSize(std.hp* self) { ulong result; std._Nil nil; result = GetPointAllocMaxSize(GetPointAlloc((std.hq*)self), nil); return result; }
    /// <summary>
    /// Counts points as the byte distance between the value at dps and the value at bmg, divided by
    /// the 24-byte element size. For example, 72 bytes give 3 points.
    /// </summary>
    internal static unsafe ulong GetPointCount(std.hp* self) { ulong result = (ulong)(((*(long*)dps((std.hq*)self)) - (*(long*)bmg((std.hq*)self))) / 24L); return result; }
    internal static unsafe std.hu* PointValFromPairConst(std.ht* self) { std.hu* result = (std.hu*)self; return result; }
    /// <summary>
    /// Returns the pair's own address, so the value part and the allocator from PointAllocFromPair
    /// sit at the same address.
    /// </summary>
    internal static unsafe std.hu* PointValFromPair(std.ht* self) { std.hu* result = (std.hu*)self; return result; }
    internal static unsafe ulong GetPointAllocMaxSize(std.hr* self, std._Nil nil) { ulong result = GetPointTraitsMaxSize((std.hv*)self); return result; }
    internal static unsafe CGmPoint* AllocatePoints(std.hr* self, ulong _Count) { CGmPoint* result = AllocatePointStorage((std.hv*)self, _Count); return result; }
    internal static unsafe std.hr* GetPointAlloc(std.hq* self) { std.hr* result = PointAllocFromPair((std.ht*)self); return result; }
    /// <summary>
    /// Capacity is measured from the same start value as GetPointCount, but up to the value at bmh,
    /// again in 24-byte units.
    /// </summary>
    internal static unsafe ulong GetPointCapacity(std.hp* self) { ulong result = (ulong)(((((*(long*)bmh((std.hq*)self)) - (*(long*)bmg((std.hq*)self)))) / 24L)); return result; }
    internal static unsafe void ReleasePointStorage(std.hv* self, CGmPoint* _Ptr, ulong _Count) { bgb((void*)_Ptr, _Count, 24ul); }
    internal static unsafe std.hr* PointAllocFromPair(std.ht* self) { std.hr* result = (std.hr*)self; return result; }
    internal static unsafe ulong GetPointTraitsMaxSize(std.hv* _Al) { ulong result = GetPointAllocatorMaxSize(_Al); return result; }
    /// <summary>
    /// Requests _Count elements of 24 bytes from bga. DeallocatePoints must later release them with
    /// the same count.
    /// </summary>
    internal static unsafe CGmPoint* AllocatePointStorage(std.hv* self, ulong _Count) { CGmPoint* result = (CGmPoint*)bga(_Count, 24ul, true); return result; }
    internal static unsafe ulong GetPointAllocatorMaxSize(std.hv* self) { ulong result = 768614336404564650ul; return result; }
    internal static unsafe CGmPoint* PointAddressOf(CGmPoint* _Val) { CGmPoint* result = _Val; return result; }
    internal static unsafe CGmPoint* PointUnfancy(CGmPoint* _Ptr) { CGmPoint* result = _Ptr; return result; }
    internal static unsafe CGmPoint* ForwardPoint(CGmPoint* _Arg) { CGmPoint* result = _Arg; return result; }
    /// <summary>
    /// Builds one point at _Ptr from value by passing it through ForwardPoint and
    /// ConstructPointWithTraits to bnu.
    /// </summary>
    internal static unsafe void ConstructPoint(std.hr* self, CGmPoint* _Ptr, CGmPoint* value) { ConstructPointWithTraits((std.hv*)self, _Ptr, ForwardPoint(value)); }
    /// <summary>
    /// Initialises the allocator first and then the value at the same address, because both views
    /// share self.
    /// </summary>
    internal static unsafe std.ht* InitPointPair(std.ht* self, std._Zero_then_variadic_args_t tag) { InitPointAlloc((std.hr*)self); bno((std.hu*)self); return self; }
    /// <summary>
    /// Moves the range [_First, _Last) to _Ptr through bns with the pair's bmi result, and returns
    /// whatever bns returns.
    /// </summary>
    internal static unsafe CGmPoint* MovePoints(std.hp* self, CGmPoint* _First, CGmPoint* _Last, CGmPoint* _Ptr) { CGmPoint* result = bns(_First, _Last, _Ptr, bmi((std.hq*)self)); return result; }
    internal static unsafe void DestroyPointRange(CGmPoint* _First, CGmPoint* _Last, std.hr* _Al) { std.hf tag; DestroyPointRangeTrivial(_First, _Last, _Al, tag); }
    internal static unsafe std.hr* InitPointAlloc(std.hr* self) { InitPointAllocator((std.hv*)self); return self; }
    internal static unsafe std.hv* InitPointAllocator(std.hv* self) { return self; }
    internal static unsafe void ConstructPointWithTraits(std.hv* _Al, CGmPoint* _Ptr, CGmPoint* value) { bnu(_Al, _Ptr, ForwardPoint(value)); }
    /// <summary>
    /// Does nothing, so destroying a point range leaves the memory as it is. DeallocatePoints
    /// releases the storage as a separate step.
    /// </summary>
    internal static unsafe void DestroyPointRangeTrivial(CGmPoint* first, CGmPoint* last, std.hr* allocator, std.hf tag) { }
    internal static unsafe CGmPoint* MovePointSource(CGmPoint* _Src) { CGmPoint* result = _Src; return result; }
    /// <summary>
    /// Writes _Src into *_Dest and returns _Dest, so the caller can chain further use of the same
    /// slot.
    /// </summary>
    internal static unsafe CGmPoint** StorePointPointer(CGmPoint** _Dest, CGmPoint* _Src) { *_Dest = _Src; CGmPoint** result = _Dest; return result; }
    internal static unsafe CGmPoint* ForwardPointArg(CGmPoint* _Arg) { CGmPoint* result = _Arg; return result; }
    /// <summary>
    /// Converts the int to double through fabs. For example, -7 gives 7.0.
    /// </summary>
    internal static double AbsoluteValue(int _Left)
    {
        double num = fabs(_Left);
        return num;
    }
    /// <summary>
    /// Adds sh to the part list of its first assembling parent, keyed by PartNo. It returns true
    /// when that parent is found, even if the key was already present. It returns false when there
    /// is no relationship, no parent id, or the parent is not in shDb for hashCode.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AddToParentPartList(BrabeRex.SHInstance sh, BrabeRex.SHInstanceDB shDb, int hashCode)
    {
        BrabeRex.AssemblingSHRelationship relationship = default(BrabeRex.AssemblingSHRelationship);
        Dictionary<int, BrabeRex.SHInstance> partList = default(Dictionary<int, BrabeRex.SHInstance>);
        BrabeRex.SHInstance parentSH;
        string parentId = default(string);
        parentSH = null;
        partList = null;
        relationship = sh.InstanceData.getAssemblingRelationship();
        if (relationship != null && relationship.ParentIds.Count > 0) {
            // Only the first parent id is used; any other parent ids are ignored.
            parentId = relationship.ParentIds[0];
            parentSH = shDb.GetSHInstanceById(parentId, hashCode);
            if (parentSH == null) {
                return false;
            }
            partList = parentSH.PartToSHInstanceList;
            // A PartNo that is already a key keeps its existing instance, so repeated calls don't
            // replace it or throw.
            if (!partList.ContainsKey(sh.InstanceData.PartNo)) {
                partList.Add(sh.InstanceData.PartNo, sh);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Gathers the MEP data of every SH id in allRelatedSH that resolves in the current document's
    /// database, and drops repeats by Id. The result keeps the order in which each Id is first met.
    /// Ids that don't resolve are skipped without error.
    /// </summary>
    internal static BrabeRex.MEPDataList CollectMepDatas(HashSet<string> allRelatedSH)
    {
        BrabeRex.MEPModelData mepData = default(BrabeRex.MEPModelData);
        BrabeRex.MEPDataList mepDatas = default(BrabeRex.MEPDataList);
        BrabeRex.SHInstance shInstance = default(BrabeRex.SHInstance);
        var list = default(System.Collections.Generic.List<string>);
        BrabeRex.MEPDataList result = default(BrabeRex.MEPDataList);
        var shInteraction = default(AlveVia.ISHInteraction);
        var text = default(string);
        var shDB = default(BrabeRex.SHInstanceDB);
        result = null;
        list = null;
        text = null;
        shInstance = null;
        mepDatas = null;
        mepData = null;
        shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
        var documentHashCode = shInteraction.GetDocumentHashCode();
        shDB = BrabeRex.SHInstanceDB.GetDB();
        result = new BrabeRex.MEPDataList();
        list = new List<string>();
        foreach (var current in allRelatedSH) {
            text = current;
            shInstance = shDB.GetSHInstanceById(text, documentHashCode);
            if (shInstance != null) {
                mepDatas = shInteraction.getMepDatasBySH(shInstance);
                if (mepDatas != null && mepDatas.Count != 0) {
                    foreach (var current2 in mepDatas) {
                        mepData = current2;
                        // The list of seen Ids is searched linearly, so the cost grows with the
                        // product of the total MEP count and the number of distinct Ids.
                        if (!list.Contains(mepData.Id)) {
                            list.Add(mepData.Id);
                            result.Add(mepData);
                        }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Computes how far a point moves along rootSH's first MEP item. It finds that item's
    /// intersection point for both locations and returns the new point minus the old one. For
    /// example, an intersection at (5,0,0) for the new location and (2,0,0) for the old gives
    /// (3,0,0). translation is left unchanged whenever the method returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryGetTranslation(BrabeRex.SHInstance rootSH, BrabeRex.Point3D oldLocation, BrabeRex.Point3D newLocation, ref BrabeRex.Vector3D translation)
    {
        BrabeRex.MEPDataList mepDatas = default(BrabeRex.MEPDataList);
        var shInteraction = default(AlveVia.ISHInteraction);
        mepDatas = null;
        shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
        mepDatas = shInteraction.getMepDatasBySH(rootSH);
        if (mepDatas == null || mepDatas.Count == 0) {
            return false;
        }
        var point = default(BrabeRex.Point3D);
        // Only mepDatas[0] is used, so an instance with several MEP items is measured on its first
        // one.
        if (!RenroTix.SHModelUitl.GetPipeIntersectPt(mepDatas[0], newLocation, ref point)) {
            return false;
        }
        BrabeRex.Point3D point2 = default(BrabeRex.Point3D);
        if (!RenroTix.SHModelUitl.GetPipeIntersectPt(mepDatas[0], oldLocation, ref point2)) {
            return false;
        }
        translation.X = point.X - point2.X;
        translation.Y = point.Y - point2.Y;
        translation.Z = point.Z - point2.Z;
        return true;
    }
    /// <summary>
    /// Maps each MEP item of sh to the target item that has the same number, using srcMepId2No as
    /// the bridge from item Id to number. The result follows sh's item order, and items whose Id or
    /// number has no entry are skipped.
    /// </summary>
    internal static BrabeRex.MEPDataList MatchMepsByPattern(BrabeRex.SHInstance sh, Dictionary<string, int> srcMepId2No, Dictionary<int, BrabeRex.MEPModelData> targetMepsPattern)
    {
        BrabeRex.MEPModelData mepData = default(BrabeRex.MEPModelData);
        var number = default(int);
        BrabeRex.MEPDataList result = default(BrabeRex.MEPDataList);
        var shInteraction = default(AlveVia.ISHInteraction);
        BrabeRex.MEPDataList mepDatas = default(BrabeRex.MEPDataList);
        mepDatas = null;
        result = null;
        mepData = null;
        shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
        mepDatas = shInteraction.getMepDatasBySH(sh);
        result = new BrabeRex.MEPDataList();
        foreach (var current in mepDatas) {
            mepData = current;
            if (srcMepId2No.ContainsKey(mepData.Id)) {
                number = srcMepId2No[mepData.Id];
                if (targetMepsPattern.ContainsKey(number)) {
                    // The target item is changed in place, so the caller's targetMepsPattern
                    // dictionary sees the copied insulation flag after the call.
                    targetMepsPattern[number].bIgoreInsulation = mepData.bIgoreInsulation;
                    result.Add(targetMepsPattern[number]);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns true when sh's MEP list has the same count as meps and each of its Ids occurs
    /// somewhere in meps.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasSameMeps(BrabeRex.SHInstance sh, BrabeRex.MEPDataList meps)
    {
        BrabeRex.MEPDataList mepDatas = default(BrabeRex.MEPDataList);
        BrabeRex.MEPModelData otherMep = default(BrabeRex.MEPModelData);
        BrabeRex.MEPModelData ownMep = default(BrabeRex.MEPModelData);
        var shInteraction = default(AlveVia.ISHInteraction);
        mepDatas = null;
        ownMep = null;
        otherMep = null;
        shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
        mepDatas = shInteraction.getMepDatasBySH(sh);
        // Count equality together with the Id check is the whole test. With repeated Ids, own {A,
        // A} against {A, B} still returns true.
        if (mepDatas == null || meps.Count != mepDatas.Count) {
            return false;
        }
        foreach (var current in mepDatas) {
            ownMep = current;
            var found = false;
            foreach (var current2 in meps) {
                otherMep = current2;
                if (otherMep.Id == ownMep.Id) {
                    found = true;
                }
            }
            if (!found) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Snaps horAngle to the nearest value in avDefaultHorAngles, and without a list it simply
    /// truncates, so 45.7 gives 45.
    /// </summary>
    internal static int SnapHorAngle(double horAngle, System.Collections.Generic.List<int> avDefaultHorAngles)
    {
        var num = (int) horAngle;
        if (avDefaultHorAngles != null && avDefaultHorAngles.Count > 0) {
            // A temporary 360 lets angles close to a full turn snap to it. For example, with {0,
            // 90, 180, 270}, an angle of 350 picks 360, which is then reported as 0.
            avDefaultHorAngles.Add(360);
            var num2 = double.MaxValue;
            foreach (var num3 in avDefaultHorAngles) {
                var num4 = Math.Abs((double) (num3 - horAngle));
                // The strict comparison keeps the earlier entry on a tie, so with {0, 90}, an
                // angle of 45 gives 0.
                if (num4 < num2) {
                    num2 = num4;
                    num = num3;
                }
            }
            // Removes the temporary 360 so the caller's list is back to its original contents,
            // which only holds if nothing else changes the list during the call.
            avDefaultHorAngles.RemoveAt(avDefaultHorAngles.Count - 1);
            if (num == 360) {
                num = 0;
            }
            return num;
        }
        return num;
    }
    internal static double DegreesToRadians(double degrees)
    {
        // The factor is π/180, so 180 degrees gives about 3.14159.
        var num = 0.017453292519943295 * degrees;
        return num;
    }
    /// <summary>
    /// Grows the cross-section of every item in place by tol. Pipes get a larger outer diameter,
    /// and ducts, rectangular cable trays or conduits, and general items get a larger width and
    /// height. Other system types and round cable trays or conduits are left unchanged.
    /// </summary>
    internal static void InflateMepSizes(BrabeRex.MEPDataList pipeDatas, double tol)
    {
        BrabeRex.MEPModelData mepData = default(BrabeRex.MEPModelData);
        BrabeRex.PipeData pipeData = default(BrabeRex.PipeData);
        BrabeRex.DuctData ductData = default(BrabeRex.DuctData);
        BrabeRex.CableTrayConduitBaseData cableTrayData = default(BrabeRex.CableTrayConduitBaseData);
        BrabeRex.GeneralRectData rectData = default(BrabeRex.GeneralRectData);
        foreach (var current in pipeDatas) {
            mepData = current;
            if (mepData.SystemType == BrabeRex.MEPSystem.Pipe) {
                pipeData = (BrabeRex.PipeData)mepData;
                if (pipeData != null) {
                    var num = pipeData.OutDiameter + tol;
                    pipeData.OutDiameter = num;
                }
            } else if (mepData.SystemType == BrabeRex.MEPSystem.Duct) {
                ductData = (BrabeRex.DuctData)mepData;
                if (ductData != null) {
                    var num2 = ductData.Width + tol;
                    var num3 = ductData.Height + tol;
                    ductData.Width = num2;
                    ductData.Height = num3;
                }
            } else if (mepData.SystemType == BrabeRex.MEPSystem.CableTrayConduit) {
                cableTrayData = (BrabeRex.CableTrayConduitBaseData)mepData;
                // Only the rectangular shape is changed; other cable tray or conduit shapes keep
                // their size.
                if (cableTrayData != null && cableTrayData.Shape == BrabeRex.MEPSystemShape.Rectangular) {
                    var num4 = cableTrayData.Width + tol;
                    var num5 = cableTrayData.Height + tol;
                    cableTrayData.Width = num4;
                    cableTrayData.Height = num5;
                }
            } else if (mepData.SystemType == BrabeRex.MEPSystem.General) {
                rectData = (BrabeRex.GeneralRectData)mepData;
                if (rectData != null) {
                    var num6 = rectData.Width + tol;
                    var num7 = rectData.Height + tol;
                    rectData.Width = num6;
                    rectData.Height = num7;
                }
            }
        }
    }
    /// <summary>
    /// _N counts 2-byte characters, so the byte count passed to memcpy is _N * 2. The ranges must
    /// not overlap; wmemmove is used for overlapping ranges.
    /// </summary>
    internal static unsafe char* wmemcpy(char* _S1, char* _S2, ulong _N) { char* result = (char*)memcpy((void*)_S1, (void*)_S2, _N * 2ul); return result; }
    internal static unsafe char* wmemmove(char* _S1, char* _S2, ulong _N) { char* result = (char*)memmove((void*)_S1, (void*)_S2, _N * 2ul); return result; }

    /// <summary>
    /// An empty string is detected from its first character, so wcslen is only called when there is
    /// at least one character.
    /// </summary>
    internal static unsafe ulong GetCharLength(char* _First) { ulong result = ((*(ushort*)_First) == 0) ? 0ul : (ulong)wcslen(_First); return result; }
    /// <summary>
    /// A zero count returns the destination without calling the copy.
    /// </summary>
    internal static unsafe char* CopyChars(char* _First1, char* _First2, ulong _Count) { char* result = ((_Count == 0ul) ? _First1 : wmemcpy(_First1, _First2, _Count)); return result; }
    internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count) { char* result = ((_Count == 0ul) ? _First1 : wmemmove(_First1, _First2, _Count)); return result; }
    internal static unsafe void AssignChar(char* _Left, char* _Right) { (*(ushort*)_Left) = (*(ushort*)_Right); }
    /// <summary>
    /// Treats pMethod as a GCHandle. When the handle's target is a MethodBase, that method is
    /// prepared ahead of its first call. A null pointer or any other target does nothing.
    /// </summary>
    internal static unsafe void PrepareMethod(void* pMethod) {
        System.Reflection.MethodBase methodBase;
        if (pMethod != null) {
            System.Runtime.InteropServices.GCHandle gcHandle;
            gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(((System.IntPtr) (pMethod)));
            methodBase = (gcHandle.Target as System.Reflection.MethodBase);
            if (methodBase != null) {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareMethod(methodBase.MethodHandle);
            }
        }
    }

    internal static unsafe char* GetStringChars(std.cj* self) { char* result = GetStringPtrConst((std.dk*)self); return result; }
    internal static unsafe void DestroyStringAlloc(std.dk* self) { DestroyStringPair((std.dp*)self); }
    internal static unsafe void DestroyStringPair(std.dp* self) { DestroyStringVal((std.dt*)self); }
    internal static unsafe void DestroyStringVal(std.dt* self) { DestroyStringBuffer((std.dt._Bxty*)self); }

    internal static unsafe void DestroyStringBuffer(std.dt._Bxty* self) { }
    internal static unsafe std.dk* InitStringAlloc(std.dk* self) { std._Zero_then_variadic_args_t tag; InitStringPair((std.dp*)self, tag); return self; }
    internal static unsafe char* GetStringPtrConst(std.dk* self) { char* result = bpn(GetStringValConst(self)); return result; }
    /// <summary>
    /// Shrinks the string back to its inline buffer when _Built is set and the heap buffer is in
    /// use. It copies the first _Newsize characters inward and frees the old buffer, then sets the
    /// capacity to 7 and the size to _Newsize through bpw.
    /// </summary>
    internal static unsafe void TidyString(std.cj* self, [MarshalAs(UnmanagedType.U1)] bool _Built, ulong _Newsize)
    {
        // A stored capacity of 8 or more means the characters live in a separate allocation whose
        // pointer is kept in the buffer area.
        if (_Built && ((ulong) ((*(long*)bpp((std.dk*)self)))) >= 0x8ul) {
            // The heap pointer is saved first, because the buffer area is reused for the inline
            // characters right after.
            char* ptr = *(char**)GetStringBuffer((std.dk*)self);
            DestroyCharPointer(GetStringAllocConst((std.dk*)self), CharPointerAddressOf(((char**) (GetStringBuffer((std.dk*)self)))));
            if (0ul < _Newsize) {
                CopyChars(((char*) (GetStringBuffer((std.dk*)self))), CharUnfancy(ptr), _Newsize);
            }

            // The old buffer is freed with capacity + 1 characters, matching how many characters
            // its allocation holds.
            DeallocateChars(GetStringAllocConst((std.dk*)self), ptr, ((ulong) ((*(long*)bpp((std.dk*)self)) + 1L)));
        }

        (*(long*)bpp((std.dk*)self)) = 7L;
        bpw(self, _Newsize);
    }

    internal static unsafe std.cj* AssignString(std.cj* self, char* _Ptr) { std.cj* result = bpm(self, _Ptr, GetCharLength(_Ptr)); return result; }
    internal static unsafe void DeallocateChars(std.dv* self, char* _Ptr, ulong _Count) { ReleaseCharStorage((std.ei*)self, _Ptr, _Count); }
    internal static unsafe std.dt._Bxty* GetStringBuffer(std.dk* self) { std.dt._Bxty* result = (std.dt._Bxty*)GetStringVal(self); return result; }
    internal static unsafe std.dt* GetStringValConst(std.dk* self) { std.dt* result = StringValFromPairConst((std.dp*)self); return result; }
    internal static unsafe std.dv* GetStringAllocConst(std.dk* self) { std.dv* result = StringAllocFromPairConst((std.dp*)self); return result; }
    internal static unsafe char* GetStringPtr(std.dk* self) { char* result = dqa(GetStringVal(self)); return result; }
    /// <summary>
    /// Makes room for _Newsize characters. It calls bqa when that is above the maximum size and bqb
    /// when it is above the capacity. With _Trim set and fewer than 8 characters, it moves back
    /// inline through TidyString. A size of 0 only sets the size. It returns true when _Newsize is
    /// above zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GrowString(std.cj* self, ulong _Newsize, [MarshalAs(UnmanagedType.U1)] bool _Trim)
    {
        ulong num;
        if (GetStringMaxSize(self) < _Newsize) {
            bqa(self);
        }

        if (((ulong) ((*(long*)bpp((std.dk*)self)))) < _Newsize) {
            bqb(self, _Newsize, ((ulong) ((*(long*)dqb((std.dk*)self)))));
        } else if (_Trim && _Newsize < 0x8ul) {
            // The amount kept is the smaller of the current value at dqb and _Newsize. For
            // example, 5 and 3 keep 3 characters.
            num = ((((ulong) ((*(long*)dqb((std.dk*)self))))) > _Newsize) ? _Newsize : ((ulong) ((*(long*)dqb((std.dk*)self))));
            TidyString(self, true, num);
        } else if (_Newsize == 0ul) {
            bpw(self, 0ul);
        }

        ulong grown;
        grown = ((0ul < _Newsize) ? 1ul : 0ul);
        bool flag;
        flag = ((grown != 0ul) ? true : false);
        return flag;
    }

    internal static unsafe std.dt* StringValFromPairConst(std.dp* self) { std.dt* result = (std.dt*)self; return result; }
    internal static unsafe std.dv* StringAllocFromPairConst(std.dp* self) { std.dv* result = (std.dv*)self; return result; }
    internal static unsafe std.dt* GetStringVal(std.dk* self) { std.dt* result = StringValFromPair((std.dp*)self); return result; }
    internal static unsafe std.dv* GetStringAlloc(std.dk* self) { std.dv* result = StringAllocFromPair((std.dp*)self); return result; }
    internal static unsafe void CheckStringOffset(std.cj* self, ulong _Off)
    {
        // An offset above the stored size calls bqi; an offset equal to the size passes.
        if (((ulong) ((*(long*)bpq((std.dk*)self)))) < _Off) {
            bqi(self);
        }
    }

    /// <summary>
    /// Returns the smaller of _Size and the characters left after _Off. For example, size 10,
    /// offset 4 and request 9 give 6. _Off must not be above the size, because the subtraction is
    /// unsigned; CheckStringOffset enforces this.
    /// </summary>
    internal static unsafe ulong ClampStringSize(std.cj* self, ulong _Off, ulong _Size)
    {
        ulong num;
        ulong num2;
        num = ((ulong) ((*(long*)bpq((std.dk*)self))));
        num2 = ((num - _Off < _Size) ? num - _Off : _Size);
        return num2;
    }

    /// <summary>
    /// Reports one less than the allocator's maximum, with a floor of 1. For example,
    /// 9223372036854775807 gives 9223372036854775806.
    /// </summary>
    internal static unsafe ulong GetStringMaxSize(std.cj* self) { ulong maxSize, result; std._Nil nil; maxSize = GetCharAllocMaxSize(GetStringAlloc((std.dk*)self), nil); result = ((maxSize <= 1ul) ? 1ul : maxSize - 1ul); return result; }
    /// <summary>
    /// Checks the offset first and then cuts the size to _Off, so an offset past the end never
    /// shortens the string.
    /// </summary>
    internal static unsafe std.cj* EraseStringFrom(std.cj* self, ulong _Off) { CheckStringOffset(self, _Off); bpw(self, _Off); return self; }
    internal static unsafe void ReleaseCharStorage(std.ei* self, char* _Ptr, ulong _Count) { bgb((void*)_Ptr, _Count, 2ul); }

    internal static unsafe std.dt* StringValFromPair(std.dp* self) { std.dt* result = (std.dt*)self; return result; }
    internal static unsafe std.dv* StringAllocFromPair(std.dp* self) { std.dv* result = (std.dv*)self; return result; }
    internal static unsafe ulong GetCharAllocMaxSize(std.dv* self, std._Nil nil) { ulong result = GetCharTraitsMaxSize((std.ei*)self); return result; }
    internal static unsafe char* AllocateChars(std.dv* self, ulong _Count) { char* result = AllocateCharStorage((std.ei*)self, _Count); return result; }
    internal static unsafe ulong GetCharTraitsMaxSize(std.ei* _Al) { ulong result = GetCharAllocatorMaxSize(_Al); return result; }
    /// <summary>
    /// Requests _Count characters of 2 bytes each from bga; ReleaseCharStorage frees them with the
    /// same element size.
    /// </summary>
    internal static unsafe char* AllocateCharStorage(std.ei* self, ulong _Count) { char* result = (char*)bga(_Count, 2ul, true); return result; }
    internal static unsafe ulong GetCharAllocatorMaxSize(std.ei* self) { ulong result = 9223372036854775807ul; return result; }
    /// <summary>
    /// Initialises the allocator view and then the value view at the same address, as InitPointPair
    /// does for points.
    /// </summary>
    internal static unsafe std.dp* InitStringPair(std.dp* self, std._Zero_then_variadic_args_t tag) { InitCharAlloc((std.dv*)self); bqr((std.dt*)self); return self; }
    internal static unsafe char** CharPointerAddressOf(char** _Val) { char** result = _Val; return result; }
    internal static unsafe void DestroyCharPointer(std.dv* self, char** _Ptr) { DestroyCharPointerWithTraits((std.ei*)self, _Ptr); }
    internal static unsafe char* CharUnfancy(char* _Ptr) { char* result = _Ptr; return result; }
    internal static unsafe void ConstructCharPointer(std.dv* self, char** _Ptr, char** value) { ConstructCharPointerWithTraits((std.ei*)self, _Ptr, ForwardCharPointer(value)); }
    internal static unsafe std.dv* InitCharAlloc(std.dv* self) { InitCharAllocator((std.ei*)self); return self; }
    internal static unsafe std.ei* InitCharAllocator(std.ei* self) { return self; }
    internal static unsafe std.dt._Bxty* InitStringBuffer(std.dt._Bxty* self) { return self; }
    internal static unsafe void DestroyCharPointerWithTraits(std.ei* _Al, char** _Ptr) { DestroyCharPointerTrivial(_Al, _Ptr); }
    internal static unsafe char** ForwardCharPointer(char** _Arg) { char** result = _Arg; return result; }
    internal static unsafe void ConstructCharPointerWithTraits(std.ei* _Al, char** _Ptr, char** value) { ConstructCharPointerInPlace(_Al, _Ptr, ForwardCharPointer(value)); }
    internal static unsafe void DestroyCharPointerTrivial(std.ei* self, char** _Ptr) { }
    internal static unsafe void ConstructCharPointerInPlace(std.ei* self, char** _Ptr, char** value)
    {
        var num = (char**)@new(8ul, (void*)_Ptr);
        if (num != null) {
            *num = *ForwardCharPointer(value);
        }
    }

    /// <summary>
    /// Runs cry on the object and frees it only when bit 0 of flags is set, passing 114 as the
    /// size. Otherwise it only runs cry, and in both cases it returns the same address. The next
    /// three methods follow the same pattern with their own routine and size.
    /// </summary>
    internal static unsafe void* DeleteQmodelRfa(CQmodelRfa* self, uint flags) { cry(self); if ((flags & 1u) != 0) { delete((void*)self, 114ul); } void* result = (void*)self; return result; }
    internal static unsafe void* DeleteQmodel(CQmodel* self, uint flags) { crt(self); if ((flags & 1u) != 0) { delete((void*)self, 9ul); } void* result = (void*)self; return result; }
    internal static unsafe void* DeleteQmrProfileCurve(CQmrProfileCurve* self, uint flags) { cte(self); if ((flags & 1u) != 0) { delete((void*)self, 90ul); } void* result = (void*)self; return result; }

    internal static unsafe void* DeleteGmModel(CGmModel* self, uint flags) { ctn(self); if ((flags & 1u) != 0) { delete((void*)self, 16ul); } void* result = (void*)self; return result; }
    /// <summary>
    /// Returns the index of the entry with the smallest value from bre against node, and writes
    /// that value to *disMin. The same object in the list is skipped by reference. With no other
    /// entry, the result is -1 and *disMin stays at double.MaxValue.
    /// </summary>
    internal static unsafe int FindNearestNode(BrabeRex.NodeData node, System.Collections.Generic.List<BrabeRex.NodeData> nodeList, double* disMin)
    {
        int i;
        double num;
        // Starting at -1 marks "none found" when the list is empty or holds only node itself.
        var result = -1;
        *disMin = double.MaxValue;
        for (i = 0; i < nodeList.Count; i++) {
            if (node != nodeList[i]) {
                num = ZalveZo.Module1.bre(node, nodeList[i]);
                // Only a strictly smaller value replaces the best one, so on a tie the lower index
                // wins.
                if (num < *disMin) {
                    *disMin = num;
                    result = i;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the index of the first node within 5.0 of newNode, or appends newNode and returns
    /// its new index. For example, a list of 3 with no close node gets newNode at index 3.
    /// </summary>
    internal static int FindOrAddNode(BrabeRex.NodeData newNode, System.Collections.Generic.List<BrabeRex.NodeData> nodeList)
    {
        int i;
        var node = default(BrabeRex.NodeData);
        for (i = 0; i < nodeList.Count; i++) {
            node = nodeList[i];
            var num = ZalveZo.Module1.bre(newNode, node);
            if (num <= 5.0) {
                // A fixed flag is only ever raised on the existing node, never cleared, so merging
                // keeps a node fixed if either node was fixed.
                if (newNode.bFix && !node.bFix) {
                    node.bFix = newNode.bFix;
                }
                break;
            }
        }
        if (i >= nodeList.Count) {
            nodeList.Add(newNode);
            i = nodeList.Count - 1;
        }
        return i;
    }
    /// <summary>
    /// Adds to nodeIndexList each index from preNodeList whose node lies within 5.0 + dTol of
    /// newNode, and returns true if any was added. nodeIndexList is not cleared first, and repeated
    /// indexes in preNodeList are added again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CollectCloseNodes(BrabeRex.NodeData newNode, System.Collections.Generic.List<BrabeRex.NodeData> nodeList, System.Collections.Generic.List<int> preNodeList, double dTol, ref System.Collections.Generic.List<int> nodeIndexList)
    {
        var nodeIndex = default(int);
        var flag = false;
        var nodeData = default(BrabeRex.NodeData);
        foreach (var current in preNodeList) {
            nodeIndex = current;
            nodeData = nodeList[nodeIndex];
            var num = ZalveZo.Module1.bre(newNode, nodeData);
            if (num <= 5.0 + dTol) {
                nodeIndexList.Add(nodeIndex);
                flag = true;
            }
        }
        return flag;
    }
    /// <summary>
    /// Finds the first node within 5.0 + dTol of newNode, raises its fixed flag as FindOrAddNode
    /// does, and writes its index. nodeIndex is left unchanged when nothing is close enough.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FindCloseNode(BrabeRex.NodeData newNode, System.Collections.Generic.List<BrabeRex.NodeData> nodeList, double dTol, ref int nodeIndex)
    {
        var flag = false;
        int i;
        for (i = 0; i < nodeList.Count; i++) {
            var node = nodeList[i];
            var num2 = ZalveZo.Module1.bre(newNode, node);
            if (num2 <= 5.0 + dTol) {
                if (newNode.bFix && !node.bFix) {
                    node.bFix = newNode.bFix;
                }
                nodeIndex = i;
                flag = true;
                break;
            }
        }
        return flag;
    }
    /// <summary>
    /// Accepts values up to 0.01 outside either end. For example, [1, 2] accepts 2.005 and rejects
    /// 2.02. intevalStart is expected not to be above intevalEnd.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInInterval(double intevalStart, double intevalEnd, double dMid)
    {
        bool result;
        if (dMid < intevalStart - 0.01 || dMid > intevalEnd + 0.01) {
            result = false;
        } else {
            result = true;
        }
        return result;
    }
    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent) { }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.kx* AssignKx(std.kx* self, std.kx* other) { return self; }
    /// <summary>
    /// Returns the average of two device-capability readings from the screen device context. For
    /// example, 96 and 120 give 108.
    /// </summary>
    internal static double GetScreenDpi()
    {
        // Marks the process as DPI aware before reading, so the readings reflect the actual
        // setting and not a scaled default.
        SetProcessDPIAware();
        var dC = GetDC(IntPtr.Zero);
        var num = GetDeviceCaps(dC, 88);
        var num2 = GetDeviceCaps(dC, 90);
        // The screen device context is released before the average is computed, because the two
        // readings are already held.
        var intPtr = ReleaseDC(IntPtr.Zero, dC);
        var num3 = (num + num2) * 0.5;
        return num3;
    }
    internal static unsafe void DestroyKy(std.ky* self) { bsc((std.lb*)self); }
    internal static unsafe std.la* GetKzHead(std.kz* self) { std.la* result = bse(bsg(self)); return result; }
    internal static unsafe std.la* GetKuHead(std.ku* self) { std.la* result = bse(bsj(self)); return result; }
}

}
