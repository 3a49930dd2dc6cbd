/*
 * Holds static helpers of Module1. bxl resamples a position-to-value map onto evenly spaced
 * positions, capped by 500, using linear interpolation. It puts in the real minimum and maximum
 * points where a grid step lands near them. bxm snaps a number to the nearest half step of a power
 * of ten. The unsafe methods work on raw native container memory: most only reinterpret a pointer
 * and forward it to another helper, while a few follow node links, search by key, clear or free
 * nodes. Nodes come from bga and go back to bgb with matching element sizes (56 or 24 bytes), so
 * both sides must stay in step.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

internal partial class Module1
{
	/// <summary>
	/// Replaces the caller's map with a resampled copy and returns true, or returns false and
	/// leaves the map untouched when it is null or has fewer than two entries. The grid spacing
	/// comes from the largest key, and each grid point is computed by scanning the input for the
	/// neighbouring keys on either side.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool bxl(ref Dictionary<Double,Double> posToVal)
	{
		Dictionary<Double,Double>  resultPosToVal = null;
		if (posToVal == null || posToVal.Count < 2)
		{
			return false;
		}

		// endPos starts at 0, so it ends up as the largest key only when some key is positive;
		// with all keys at or below 0 it stays 0. minVal and maxVal start at the opposite extremes
		// so the first entry always sets them.
		Double endPos = 0.000000, maxVal = Double.MinValue, maxPos = 0.000000, minVal = Double.MaxValue, minPos = 0.000000;
		Dictionary<Double,Double>.Enumerator listIter = posToVal.GetEnumerator();
		while (listIter.MoveNext())
		{
			KeyValuePair<Double, Double> i = listIter.Current;
			if (i.Key > endPos)
			{
				endPos = i.Key;
			}
			if (i.Value < minVal)
			{
				minVal = i.Value;
				minPos = i.Key;
			}
			if (i.Value > maxVal)
			{
				maxVal = i.Value;
				maxPos = i.Key;
			}
		}
		Int32 sampleLimit = default;
		// The grid count is the largest key capped at 500 and truncated to an integer. For
		// example, endPos 1000 gives 500 and endPos 120.7 gives 120.
		if (endPos > 500.000000)
		{
			sampleLimit = (Int32)(500.000000);
		}
		else
		{
			sampleLimit = (Int32)(endPos);
		}
		Int32 ratio = sampleLimit;
		// Spacing between grid positions. For endPos 1000 and ratio 500 this is 1000 / 497 ≈
		// 2.012.
		Double unitValue = endPos / (ratio - 3);
		resultPosToVal = new Dictionary<Double, Double>();
		double value_ = default;
		// The result is new, so this check always passes; the start point is copied only when the
		// input holds the key exactly 0.
		if (!resultPosToVal.ContainsKey(0.000000))
		{
			if (posToVal.TryGetValue(0.000000,out value_))
			resultPosToVal.Add(0.000000, value_);
		}
		Double Pos = 0.000000;
		Int32 j = 0;
		// Runs ratio - 2 times, and Pos is k * unitValue on step k. For endPos 1000 the last step
		// gives 498 * 2.012 ≈ 1002, which is beyond every key, so that step finds no neighbours
		// and adds nothing.
		while (j < ratio - 2)
		{
			Pos = Pos + unitValue;
			Double lastPos_p = -1.000000;
			Double nextPos_p = -1.000000;
			Boolean finded = false;
			Boolean hasLastPos = false;

			// When the step lands within half a spacing of the minimum (or, below, the maximum),
			// the real extreme point is stored instead of an interpolated one. That step's
			// interpolation is then skipped, though Pos still advances. The ContainsKey guard adds
			// each extreme only once.
			if (Math.Abs(minPos - Pos) < unitValue / 2 && !resultPosToVal.ContainsKey(minPos))
			{
				resultPosToVal.Add(minPos, minVal);
				++j;
				continue;
			}
			if (Math.Abs(maxPos - Pos) < unitValue / 2 && !resultPosToVal.ContainsKey(maxPos))
			{
				resultPosToVal.Add(maxPos, maxVal);
				++j;
				continue;
			}

			// Looks for two consecutively enumerated entries whose keys straddle Pos, so the
			// neighbours are correct only when the map enumerates its keys in ascending order.
			// Both comparisons are strict, so a Pos equal to an input key is never bracketed and
			// adds no point.
			Dictionary<Double,Double>.Enumerator listIter_1 = posToVal.GetEnumerator();
			while (listIter_1.MoveNext())
			{
				KeyValuePair<Double, Double> i = listIter_1.Current;
				// The first entry has no preceding key, so it cannot bracket Pos.
				if (hasLastPos && i.Key > Pos && Pos > lastPos_p)
				{
					nextPos_p = i.Key;
					finded = true;
					break;
				}
				lastPos_p = i.Key;
				hasLastPos = true;
			}

			// Linear interpolation between the two neighbours. For example, lastPos 2 (value 10),
			// nextPos 4 (value 20) and Pos 3 give 10 + 10 / 2 * 1 = 15.
			if (finded)
			{
				Double lastVal_p = posToVal[lastPos_p];
				Double NextVal_p = posToVal[nextPos_p];
				Double pv = lastVal_p + (NextVal_p - lastVal_p) / (nextPos_p - lastPos_p) * (Pos - lastPos_p);
				resultPosToVal.Add(Pos, pv);
			}
			++j;
		}
		// The end point is copied from the input only when it exists there under the exact key
		// endPos and was not already added as an extreme.
		if (!(resultPosToVal.ContainsKey(endPos)))
		{
			if (posToVal.TryGetValue(endPos,out value_))
			resultPosToVal.Add(endPos, value_);
		}
		// The caller's reference now points at the new dictionary; the original dictionary object
		// is not modified.
		posToVal = resultPosToVal;
		return true;
	}

	/// <summary>
	/// Rounds legendVal to the nearest multiple of half of 10^detaDigit. The value is scaled so
	/// that one unit equals 10^detaDigit, snapped to a 0.5 step, then scaled back. For example,
	/// legendVal 1234 and detaDigit 2 give 1250, and 1220 gives 1200.
	/// </summary>
	internal static Double bxm(Double legendVal, Int32 detaDigit)
	{
		Double roundedNum = 0.000000;
		Int32 pow = detaDigit * -1;
		// scale is always positive for finite detaDigit, but it underflows to 0 for very large
		// detaDigit. The check further down covers that case by returning the input unchanged.
		Double scale = Math.Pow(10.000000, (Double)(pow));
		// With detaDigit 2, scale is 0.01, so 1234 becomes 12.34.
		Double numtemp = legendVal * scale;
		roundedNum = legendVal;
		// Math.Round without a mode rounds midpoints to even. Either branch below then corrects
		// this result by at most half a unit.
		roundedNum = Math.Round(numtemp);
		// Here the value was rounded down. A remainder above 0.25 moves up to the half step: 12.34
		// rounds to 12, the remainder is 0.34, so the result is 12.5. A remainder of exactly 0.25
		// stays at 12.
		if(roundedNum < numtemp)
		{
			Double doubletemp = 0.000000;
			if (numtemp * 2.000000 - (roundedNum * 2.000000 + 0.500000) > 0.000000)
			{
				doubletemp = roundedNum + 0.500000;
			}
			else
			{
				doubletemp = roundedNum;
			}
			roundedNum = doubletemp;
		}
		else
		{
			Double doubletemp = 0.000000;
			// Here the value was rounded up or was already whole. The rounded value is kept when
			// it is less than 0.25 above numtemp; otherwise the result drops by 0.5. For example,
			// 12.7 rounds to 13, which is 0.3 above, so the result is 12.5. At exactly 0.25 the
			// result also goes to the lower step.
			if (numtemp * 2.000000 - (roundedNum * 2.000000 - 0.500000) > 0.000000)
			{
				doubletemp = roundedNum;
			}
			else
			{
				doubletemp = roundedNum - 0.500000;
			}
			roundedNum = doubletemp;
		}
		Double result = 0.000000;
		if (scale != 0.000000)
		{
			result = roundedNum / scale;
		}
		else
		{
			result = legendVal;
		}
		return result;
	}

	internal unsafe static void bxx(std.mf* self)
	{
		byk((std.ml *)self);
	}

	internal unsafe static void bxy(std.mg* self)
	{
		byb((std.mi *)self);
	}

	/// <summary>
	/// Runs cpi on the object, then, when bit 0 of flags is set, frees its 16 bytes. The same
	/// pointer is returned in both cases, so after a freeing call the caller must not dereference
	/// it.
	/// </summary>
	internal unsafe static void* bya(CGmPointArray* self, UInt32 flags)
	{
		cpi(self);
		if ((flags & 1) != 0)
		{
			delete((void *)self, 16);
		}
		void * result = (void *)self;
		return result;
	}

	internal unsafe static std.mk* byf(std.mj* self)
	{
		std.mk* result = byw(bzc(self));
		return result;
	}

	/// <summary>
	/// Returns the negation of bze, so the result is true when the two objects hold different node
	/// pointers in their first field.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool byg(std.ma* self, std.ma* _Right)
	{
		int tempint1;
		if (!bze(self, _Right))
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	internal unsafe static std.mj* byi(std.ml* self, std.mj* dest)
	{
		// bzg only reinterprets self through cak and cam, and bzf reinterprets that again, so the
		// node stored in dest is the pointer held in self's first field. The container pointer
		// passed alongside is self itself.
		bzd(dest, *(std.mq**)bzf((std.mv *)self), bzg((std.mv *)self));
		std.mj* result = dest;
		return result;
	}

	internal unsafe static std.mj* byj(std.ml* self, std.mj* dest)
	{
		// bzl follows one link further than byi: it reads self's first-field node, then takes the
		// pointer stored at the start of that node.
		bzd(dest, *(std.mq**)bzl(self), bzg((std.mv *)self));
		std.mj* result = dest;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool bym(std.ly* self, std.ly* _Right)
	{
		int tempint1;
		if (!bzp(self, _Right))
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	/// <summary>
	/// Steps the held node pointer forward by replacing it with the pointer stored at the start of
	/// the current node. bzr is a plain reinterpretation.
	/// </summary>
	internal unsafe static std.ly* byn(std.ly* self)
	{
		*(std.mw**)self = *(std.mw**)bzr(*(std.mw**)self);
		std.ly* result = self;
		return result;
	}

	internal unsafe static CGmPointArray** byo(std.ly* self)
	{
		CGmPointArray** result = bzq(*(std.mw**)self);
		return result;
	}

	internal unsafe static UInt64 byq(std.me* self)
	{
		UInt64 result = (UInt64)(*(UInt64*)bzt((std.mz *)self));
		return result;
	}

	/// <summary>
	/// Same result as byi for the other container shape: the pointer in self's first field plus
	/// self as the owning container.
	/// </summary>
	internal unsafe static std.mm* byr(std.me* self, std.mm* dest)
	{
		bzo(dest, *(std.mw**)bzu((std.mz *)self), bzv((std.mz *)self));
		std.mm* result = dest;
		return result;
	}

	internal unsafe static std.mm* bys(std.me* self, std.mm* dest)
	{
		// Like byr, but the stored node is the one linked from the first field of the held node,
		// one step further along.
		bzo(dest, *(std.mw**)bzy(*(std.mw**)bzu((std.mz *)self)), bzv((std.mz *)self));
		std.mm* result = dest;
		return result;
	}

	internal unsafe static std.me* byu(std.me* self)
	{
		// bzz forwards to cbc, which sets up the allocator part first and then stores the node
		// made by ccf into the head slot. The head must exist before any other call on this object
		// reads it.
		bzz((std.mn *)self);
		return self;
	}

	internal unsafe static void byv(std.mn* self)
	{
		bzx((std.mz *)self);
	}

	internal unsafe static std.mk* byw(std.mk* _Val)
	{
		std.mk* result2 = cex(_Val);
		return result2;
	}

	internal unsafe static std.mq* byx(std.mp* self)
	{
		std.mq* result = *(std.mq**)self;
		return result;
	}

	internal unsafe static std.ms* byy(std.mr* self)
	{
		std.ms* result = cac(cad(self));
		return result;
	}

	internal unsafe static void byz(std.mt* self)
	{
		caf(self, *(std.nc**)cae(self));
	}

	internal unsafe static std.mi* bzb(std.mi* self, std.lh* _Parg)
	{
		cag((std.mt *)self, _Parg);
		return self;
	}

	internal unsafe static std.mj* bye(std.mj* self)
	{
		can((std.ma *)self);
		std.mj* result = self;
		return result;
	}

	internal unsafe static std.mk* bzc(std.mj* self)
	{
		std.mk* result = cao((std.ma *)self);
		return result;
	}

	internal unsafe static std.mj* bzd(std.mj* self, std.mq* _Pnode, std.mu* _Plist)
	{
		cap((std.ma *)self, _Pnode, _Plist);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool bze(std.ma* self, std.ma* _Right)
	{
		int tempint1;
		// Equality is identity of the first pointer field only; nothing the nodes hold is
		// compared.
		if (*(std.mq**)self == *(std.mq**)_Right)
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	internal unsafe static std.mq** bzf(std.mv* self)
	{
		std.mq** result = (std.mq**)bzg(self);
		return result;
	}

	internal unsafe static std.mu* bzg(std.mv* self)
	{
		std.mu* result = cam(cak((std.nd *)self));
		return result;
	}

	internal unsafe static std.lh* bzh(std.mv* self)
	{
		std.lh* result = cal((std.nd *)self);
		return result;
	}

	internal unsafe static void bzi(std.mv* self)
	{
		caq(self, *(std.mq**)bzf(self));
	}

	internal unsafe static Int32* bzj(std.ml* self, std.mq* _Pnode)
	{
		Int32* result = cau(self, cas(_Pnode));
		return result;
	}

	internal unsafe static std.mq** bzl(std.ml* self)
	{
		// dqq, dqr, dra and dqy are all pointer reinterpretations, so this reads self's first
		// field and returns the address of that node's first link.
		std.mq** result = cat(*(std.mq**)dqq((std.mv *)self));
		return result;
	}

	internal unsafe static std.mj* bzm(std.ml* self, std.mj* dest, Int32* _Keyval)
	{
		// Finds the node for _Keyval through cey and wraps it with self as the container. When no
		// node qualifies, cey returns the head, which serves as the end position.
		bzd(dest, cey(self, _Keyval), bzg((std.mv *)self));
		std.mj* result = dest;
		return result;
	}

	internal unsafe static std.ml* bzn(std.ml* self, std.lh* _Parg)
	{
		car((std.mv *)self, _Parg);
		return self;
	}

	internal unsafe static std.mm* bzo(std.mm* self, std.mw* _Pnode, std.mx* _Plist)
	{
		caz((std.ly *)self, _Pnode, _Plist);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool bzp(std.ly* self, std.ly* _Right)
	{
		int tempint1;
		if (*(std.mw**)self == *(std.mw**)_Right)
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	internal unsafe static std.mw** bzr(std.mw* _Pnode)
	{
		std.mw** result = (std.mw**)_Pnode;
		return result;
	}

	internal unsafe static std.mw** bzu(std.mz* self)
	{
		std.mw** result = (std.mw**)bzv(self);
		return result;
	}

	internal unsafe static std.mx* bzv(std.mz* self)
	{
		std.mx* result = caw((std.nf *)self);
		return result;
	}

	internal unsafe static std.my* bzw(std.mz* self)
	{
		std.my* result = cax((std.nf *)self);
		return result;
	}

	internal unsafe static void bzx(std.mz* self)
	{
		cbb(self, *(std.mw**)bzu(self));
	}

	internal unsafe static std.mw** bzy(std.mw* _Pnode)
	{
		std.mw** result = bzr(_Pnode);
		return result;
	}

	internal unsafe static std.mn* bzz(std.mn* self)
	{
		cbc((std.mz *)self);
		return self;
	}

	internal unsafe static void caa(std.me* self)
	{
		cbd(self);
	}

	internal unsafe static std.na* cab(std.me* self, std.na* dest)
	{
		cay(dest, *(std.mw**)bzu((std.mz *)self), bzv((std.mz *)self));
		std.na* result = dest;
		return result;
	}

	internal unsafe static std.ly* byr(std.me* self, std.ly* dest)
	{
		caz(dest, *(std.mw**)dqu((std.mz *)self), dqv((std.mz *)self));
		std.ly* result = dest;
		return result;
	}

	internal unsafe static std.ly* bys(std.me* self, std.ly* dest)
	{
		caz(dest, *(std.mw**)bzy(*(std.mw**)dqu((std.mz *)self)), dqv((std.mz *)self));
		std.ly* result = dest;
		return result;
	}

	internal unsafe static std.ms* cac(std.ms* _Val)
	{
		std.ms* result2 = cfb(_Val);
		return result2;
	}

	internal unsafe static std.ms* cad(std.mr* self)
	{
		std.ms* result = cbk((std.lz *)self);
		return result;
	}

	internal unsafe static std.nc** cae(std.mt* self)
	{
		std.nc** result = (std.nc**)cbm(self);
		return result;
	}

	/// <summary>
	/// Releases a 56-byte node: each of its three link fields is passed through cfc to cfd, then
	/// the node itself goes to cbl with count 1, which reaches bgb with size 56.
	/// </summary>
	internal unsafe static void caf(std.mt* self, std.nc* _Pnode)
	{
		cfd(cbn(self), cfc(cbr(_Pnode)));
		cfd(cbn(self), cfc(cbq(_Pnode)));
		cfd(cbn(self), cfc(cbp(_Pnode)));
		cbl(cbn(self), _Pnode, 1);
	}

	internal unsafe static std.mr* cai(std.mi* self, std.mr* dest)
	{
		cbg(dest, *(std.nc**)cae((std.mt *)self), cbm((std.mt *)self));
		std.mr* result = dest;
		return result;
	}

	internal unsafe static std.mr* caj(std.mi* self, std.mr* dest)
	{
		cbg(dest, *(std.nc**)cbs(self), cbm((std.mt *)self));
		std.mr* result = dest;
		return result;
	}

	internal unsafe static std.ne* cak(std.nd* self)
	{
		std.ne* result = (std.ne*)self;
		return result;
	}

	internal unsafe static std.lh* cal(std.nd* self)
	{
		std.lh* result = (std.lh*)self;
		return result;
	}

	internal unsafe static std.mu* cam(std.ne* self)
	{
		std.mu* result = (std.mu*)self;
		return result;
	}

	internal unsafe static std.ma* can(std.ma* self)
	{
		cbe((std.mp *)self);
		std.ma* result = self;
		return result;
	}

	internal unsafe static std.mk* cao(std.ma* self)
	{
		std.mk* result = cbu(*(std.mq**)self);
		return result;
	}

	internal unsafe static std.ma* cap(std.ma* self, std.mq* _Pnode, std.mu* _Plist)
	{
		cbf((std.mp *)self, _Pnode, _Plist);
		return self;
	}

	internal unsafe static std.mq** dqq(std.mv* self)
	{
		std.mq** result = (std.mq**)dqr(self);
		return result;
	}

	/// <summary>
	/// Counterpart of caf for the other 56-byte node kind: three link fields go to cfg, then cbw
	/// frees the node through cdj.
	/// </summary>
	internal unsafe static void caq(std.mv* self, std.mq* _Pnode)
	{
		cfg(cbx(self), cff(cat(_Pnode)));
		cfg(cbx(self), cff(cca(_Pnode)));
		cfg(cbx(self), cff(cbz(_Pnode)));
		cbw(cbx(self), _Pnode, 1);
	}

	internal unsafe static std.mk* cas(std.mq* _Pnode)
	{
		std.mk* result = cbu(_Pnode);
		return result;
	}

	internal unsafe static std.mq** cat(std.mq* _Pnode)
	{
		std.mq** result = cbv(_Pnode);
		return result;
	}

	internal unsafe static Int32* cau(std.ml* self, std.mk* _Val)
	{
		Int32* result2 = cfi(_Val);
		return result2;
	}

	internal unsafe static std.mx* caw(std.nf* self)
	{
		std.mx* result = (std.mx*)self;
		return result;
	}

	internal unsafe static std.my* cax(std.nf* self)
	{
		std.my* result = (std.my*)self;
		return result;
	}

	internal unsafe static std.na* cay(std.na* self, std.mw* _Pnode, std.mx* _Plist)
	{
		ccc((std.lx *)self, _Pnode, _Plist);
		return self;
	}

	internal unsafe static std.ly* caz(std.ly* self, std.mw* _Pnode, std.mx* _Plist)
	{
		ccc((std.lx *)self, _Pnode, _Plist);
		return self;
	}

	internal unsafe static std.nh* cba(std.nh* self, std.nh* _Al)
	{
		cce(self, _Al);
		std.nh* result = self;
		return result;
	}

	internal unsafe static std.mw** dqu(std.mz* self)
	{
		std.mw** result = ( std.mw**)dqv(self);
		return result;
	}

	internal unsafe static std.mx* dqv(std.mz* self)
	{
		std.mx* result = drb((std.nf *)self);
		return result;
	}

	/// <summary>
	/// Same teardown for 24-byte nodes, which have only two link fields before ccd frees them.
	/// </summary>
	internal unsafe static void cbb(std.mz* self, std.mw* _Pnode)
	{
		cfk(dqw(self), cfj(bzy(_Pnode)));
		cfk(dqw(self), cfj(ccg(_Pnode)));
		ccd(dqw(self), _Pnode, 1);
	}

	internal unsafe static std.mz* cbc(std.mz* self)
	{
		// A default tag value passed only to select cfl's overload.
		std._Zero_then_variadic_args_t _Al = default;
		cfl((std.nf *)self, _Al);
		*(std.mw**)bzu(self) = ccf(self);
		return self;
	}

	/// <summary>
	/// Advances the held node in place. A nonzero flag byte from cdi leaves it unchanged. If the
	/// node linked through cdg has a zero flag, it moves there and then follows first-field links
	/// via cdf. Otherwise it follows cdh links upward while it arrived through the cdg link.
	/// </summary>
	internal unsafe static std.mp* cbe(std.mp* self)
	{
		std.mq* tempMp_2 = default;
		if (*cdi(*(std.mq**)self) != 0)
		{
			;
		}
		else if (*cdi(*(std.mq**)cdg(*(std.mq**)self)) == 0)
		{
			*(std.mq**)self = cdf(*(std.mq**)cdg(*(std.mq**)self));
		}
		else
		{
			while (true)
			{
				tempMp_2 = *(std.mq**)cdh(*(std.mq**)self);
				if (*cdi(tempMp_2) != 0 || *(std.mq**)self != *(std.mq**)cdg(tempMp_2))
				{
					break;
				}
				*(std.mq**)self = tempMp_2;
			}
			*(std.mq**)self = tempMp_2;
		}
		std.mp* result = self;
		return result;
	}

	/// <summary>
	/// The node pointer must be written before brn registers the object with _Plist.
	/// </summary>
	internal unsafe static std.mp* cbf(std.mp* self, std.mq* _Pnode, std.mu* _Plist)
	{
		*(std.mq**)self = _Pnode;
		brn((std._Iterator_base0 *)self, (void *)_Plist);
		return self;
	}

	internal unsafe static std.mr* cbg(std.mr* self, std.nc* _Pnode, std.ni* _Plist)
	{
		ccm((std.lz *)self, _Pnode, _Plist);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cbh(std.lz* self, std.lz* _Right)
	{
		int tempint1;
		if (!cbi(self, _Right))
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cbi(std.lz* self, std.lz* _Right)
	{
		int tempint1;
		if (*(std.nc**)self == *(std.nc**)_Right)
		{
			tempint1 = 1;
		}
		else
		{
			tempint1 = 0;
		}
		bool result = tempint1 != 0;
		return result;
	}

	internal unsafe static std.ms* cbk(std.lz* self)
	{
		std.ms* result = ccn(*(std.nc**)self);
		return result;
	}

	internal unsafe static void cbl(std.nj* self, std.nc* _Ptr, UInt64 _Count)
	{
		ccr((std.np *)self, _Ptr, _Count);
	}

	internal unsafe static std.ni* cbm(std.mt* self)
	{
		std.ni* result = cck((std.nn *)ccj((std.nm *)self));
		return result;
	}

	internal unsafe static std.nj* cbn(std.mt* self)
	{
		std.nj* result = ccl((std.nn *)ccj((std.nm *)self));
		return result;
	}

	/// <summary>
	/// Replaces the head slot with a node made by cct; any nodes the slot referred to before are
	/// not released here.
	/// </summary>
	internal unsafe static void cbo(std.mt* self)
	{
		*(std.nc**)cae(self) = cct((std.mt *)self);
	}

	internal unsafe static std.nc** cbp(std.nc* _Pnode)
	{
		std.nc** result = cco(_Pnode);
		return result;
	}

	internal unsafe static std.nc** cbq(std.nc* _Pnode)
	{
		std.nc** result = ccp(_Pnode);
		return result;
	}

	internal unsafe static std.nc** cbr(std.nc* _Pnode)
	{
		std.nc** result = ccq(_Pnode);
		return result;
	}

	internal unsafe static std.nc** cbs(std.mi* self)
	{
		std.nc** result = cbr(*(std.nc**)dqx((std.mt *)self));
		return result;
	}

	/// <summary>
	/// Empties the container. cdd frees everything reachable from the node in the cda slot, and
	/// only then are the three head links pointed back at the head itself and the count at ccs set
	/// to 0. Resetting first would lose the nodes to free.
	/// </summary>
	internal unsafe static void cbt(std.mi* self)
	{
		cdd(self, *(std.nc**)cda(self));
		*(std.nc**)cda(self) = *(std.nc**)cae((std.mt *)self);
		*(std.nc**)cbs(self) = *(std.nc**)cae((std.mt *)self);
		*(std.nc**)cdb(self) = *(std.nc**)cae((std.mt *)self);
		*(UInt64*)ccs((std.mt *)self) = 0;
	}

	internal unsafe static std.mq** cbv(std.mq* _Pnode)
	{
		std.mq** result = (std.mq**)_Pnode;
		return result;
	}

	internal unsafe static void cbw(std.nk* self, std.mq* _Ptr, UInt64 _Count)
	{
		cdj((std.nq *)self, _Ptr, _Count);
	}

	internal unsafe static std.mu* dqr(std.mv* self)
	{
		std.mu* result = dra(dqy((std.nd *)self));
		return result;
	}

	internal unsafe static std.nk* cbx(std.mv* self)
	{
		std.nk* result = cde(cak((std.nd *)self));
		return result;
	}

	internal unsafe static void cby(std.mv* self)
	{
		*(std.mq**)bzf(self) = cdl(self);
	}

	internal unsafe static std.mq** cbz(std.mq* _Pnode)
	{
		std.mq** result = cdg(_Pnode);
		return result;
	}

	internal unsafe static std.mq** cca(std.mq* _Pnode)
	{
		std.mq** result = cdh(_Pnode);
		return result;
	}

	/// <summary>
	/// Same clearing sequence for the ml container: frees the nodes through cdu, resets the three
	/// head links to the head, then zeroes the count at cdk.
	/// </summary>
	internal unsafe static void ccb(std.ml* self)
	{
		cdu(self, *(std.mq**)cdr(self));
		*(std.mq**)cdr(self) = *(std.mq**)bzf((std.mv *)self);
		*(std.mq**)bzl(self) = *(std.mq**)bzf((std.mv *)self);
		*(std.mq**)cds(self) = *(std.mq**)bzf((std.mv *)self);
		*(UInt64*)cdk((std.mv *)self) = 0;
	}

	internal unsafe static std.mx* drb(std.nf* self)
	{
		std.mx* result = (std.mx*)self;
		return result;
	}

	internal unsafe static std.lx* ccc(std.lx* self, std.mw* _Pnode, std.mx* _Plist)
	{
		*(std.mw**)self = _Pnode;
		brn((std._Iterator_base0 *)self, (void *)_Plist);
		return self;
	}

	internal unsafe static void ccd(std.my* self, std.mw* _Ptr, UInt64 _Count)
	{
		cdw((std.nh *)self, _Ptr, _Count);
	}

	/// <summary>
	/// Returns self and reads nothing from other, so cba and cez copy no state.
	/// </summary>
	[SpecialName]
	internal unsafe static std.nh* cce(std.nh* self, std.nh* other)
	{
		return self;
	}

	internal unsafe static std.my* dqw(std.mz* self)
	{
		std.my* result = drc((std.nf *)self);
		return result;
	}

	internal unsafe static std.mw* ccf(std.mz* self)
	{
		std.mw* result = cdx((std.mz *)self, null, null);
		return result;
	}

	internal unsafe static std.mw** ccg(std.mw* _Pnode)
	{
		std.mw** result = cdv(_Pnode);
		return result;
	}

	/// <summary>
	/// Like cbb, but also passes the value slot from cdy to cfp before freeing the 24-byte node.
	/// </summary>
	internal unsafe static void cch(std.mn* self, std.mw* _Pnode)
	{
		cfk(dqw((std.mz *)self), cfj(bzy(_Pnode)));
		cfk(dqw((std.mz *)self), cfj(ccg(_Pnode)));
		cfp(dqw((std.mz *)self), cfo(cdy(_Pnode)));
		ccd(dqw((std.mz *)self), _Pnode, 1);
	}

	internal unsafe static std.nc* cci(std.nl* self)
	{
		std.nc* result = *(std.nc**)self;
		return result;
	}

	internal unsafe static std.nn* ccj(std.nm* self)
	{
		std.nn* result = (std.nn*)self;
		return result;
	}

	internal unsafe static std.ni* cck(std.nn* self)
	{
		std.ni* result = (std.ni*)self;
		return result;
	}

	internal unsafe static std.nj* ccl(std.nn* self)
	{
		std.nj* result = (std.nj*)self;
		return result;
	}

	internal unsafe static std.lz* cbj(std.lz* self)
	{
		cdz((std.nl *)self);
		std.lz* result = self;
		return result;
	}

	internal unsafe static std.lz* ccm(std.lz* self, std.nc* _Pnode, std.ni* _Plist)
	{
		cea((std.nl *)self, _Pnode, _Plist);
		return self;
	}

	internal unsafe static std.nc** ccq(std.nc* _Pnode)
	{
		std.nc** result = (std.nc**)_Pnode;
		return result;
	}

	/// <summary>
	/// The size 56 must match the one used by cek when these nodes are allocated.
	/// </summary>
	internal unsafe static void ccr(std.np* self, std.nc* _Ptr, UInt64 _Count)
	{
		bgb((void *)_Ptr, _Count, 56);
	}

	internal unsafe static std.nc** dqx(std.mt* self)
	{
		std.nc** result = (std.nc**)drd(self);
		return result;
	}

	internal unsafe static std.nc* ccu(std.nc* _Pnode)
	{
		std.nc* result = ceb(_Pnode);
		return result;
	}

	internal unsafe static std.nc* ccv(std.nc* _Pnode)
	{
		std.nc* result = cec(_Pnode);
		return result;
	}

	internal unsafe static std.ms* ccw(std.nc* _Pnode)
	{
		std.ms* result = ccn(_Pnode);
		return result;
	}

	internal unsafe static SByte* ccx(std.nc* _Pnode)
	{
		SByte* result = ced(_Pnode);
		return result;
	}

	internal unsafe static SByte* ccy(std.nc* _Pnode)
	{
		SByte* result = cee(_Pnode);
		return result;
	}

	internal unsafe static std.nc** cda(std.mi* self)
	{
		std.nc** result = cbq(*(std.nc**)dqx((std.mt *)self));
		return result;
	}

	internal unsafe static std.nc** cdb(std.mi* self)
	{
		std.nc** result = cbp(*(std.nc**)dqx((std.mt *)self));
		return result;
	}

	/// <summary>
	/// Frees a subtree. It recurses down the cbp link of each node and loops along the cbr link, so
	/// recursion depth grows only with chains of cbp links. Each node's payload from ccw goes to
	/// cfm before the node is freed, and the loop stops at the first node whose ced flag is
	/// nonzero.
	/// </summary>
	internal unsafe static void cdd(std.mi* self, std.nc* _Rootnode)
	{
		std.nc* _Pnode = _Rootnode;
		while (*ccx(_Pnode) == 0)
		{
			cdd(self, *(std.nc**)cbp(_Pnode));
			_Pnode = *(std.nc**)cbr(_Pnode);
			cfm(cbn((std.mt *)self), cfb(ccw(_Rootnode)));
			cbl(cbn((std.mt *)self), _Rootnode, 1);
			_Rootnode = _Pnode;
		}
	}

	internal unsafe static std.ne* dqy(std.nd* self)
	{
		std.ne* result = (std.ne*)self;
		return result;
	}

	internal unsafe static std.mu* dra(std.ne* self)
	{
		std.mu* result = (std.mu*)self;
		return result;
	}

	internal unsafe static std.nk* cde(std.ne* self)
	{
		std.nk* result = (std.nk*)self;
		return result;
	}

	/// <summary>
	/// Follows first-field links until the next node's flag byte is nonzero and returns the last
	/// node with a zero flag. The starting node is returned as is when its first link already leads
	/// to a flagged node.
	/// </summary>
	internal unsafe static std.mq* cdf(std.mq* _Pnode)
	{
		while (*cdi(*(std.mq**)cbv(_Pnode)) == 0)
		{
			_Pnode = *(std.mq**)cbv(_Pnode);
		}
		std.mq* result = _Pnode;
		return result;
	}

	internal unsafe static void cdj(std.nq* self, std.mq* _Ptr, UInt64 _Count)
	{
		bgb((void *)_Ptr, _Count, 56);
	}

	internal unsafe static std.mq* cdm(std.mq* _Pnode)
	{
		std.mq* result = cdf(_Pnode);
		return result;
	}

	internal unsafe static std.mq* cdn(std.mq* _Pnode)
	{
		std.mq* result = ceg(_Pnode);
		return result;
	}

	internal unsafe static SByte* cdo(std.mq* _Pnode)
	{
		SByte* result = cdi(_Pnode);
		return result;
	}

	internal unsafe static SByte* cdp(std.mq* _Pnode)
	{
		SByte* result = ceh(_Pnode);
		return result;
	}

	internal unsafe static std.mq** cdr(std.ml* self)
	{
		std.mq** result = cca(*(std.mq**)dqq((std.mv *)self));
		return result;
	}

	internal unsafe static std.mq** cds(std.ml* self)
	{
		std.mq** result = cbz(*(std.mq**)dqq((std.mv *)self));
		return result;
	}

	/// <summary>
	/// Same pattern as cdd for mq nodes: recurses along cbz, loops along cat, and hands each node's
	/// key from cas to cfn before freeing it through cbw.
	/// </summary>
	internal unsafe static void cdu(std.ml* self, std.mq* _Rootnode)
	{
		std.mq* _Pnode = _Rootnode;
		while (*cdo(_Pnode) == 0)
		{
			cdu(self, *(std.mq**)cbz(_Pnode));
			_Pnode = *(std.mq**)cat(_Pnode);
			cfn(cbx((std.mv *)self), cex(cas(_Rootnode)));
			cbw(cbx((std.mv *)self), _Rootnode, 1);
			_Rootnode = _Pnode;
		}
	}

	internal unsafe static std.my* drc(std.nf* self)
	{
		std.my* result = (std.my*)self;
		return result;
	}

	/// <summary>
	/// Uses size 24, matching cem, for the two-link nodes.
	/// </summary>
	internal unsafe static void cdw(std.nh* self, std.mw* _Ptr, UInt64 _Count)
	{
		bgb((void *)_Ptr, _Count, 24);
	}

	internal unsafe static CGmPointArray** cdy(std.mw* _Pnode)
	{
		CGmPointArray** result = bzq(_Pnode);
		return result;
	}

	/// <summary>
	/// Same stepping logic as cbe, applied to nc nodes with ced as the flag, cco as the first link
	/// tried and ccp as the upward link.
	/// </summary>
	internal unsafe static std.nl* cdz(std.nl* self)
	{
		std.nc* tempNl_9 = default;
		if (*ced(*(std.nc**)self) != 0)
		{
			;
		}
		else if (*ced(*(std.nc**)cco(*(std.nc**)self)) == 0)
		{
			*(std.nc**)self = ceb(*(std.nc**)cco(*(std.nc**)self));
		}
		else
		{
			while (true)
			{
				tempNl_9 = *(std.nc**)ccp(*(std.nc**)self);
				if (*ced(tempNl_9) != 0 || *(std.nc**)self != *(std.nc**)cco(tempNl_9))
				{
					break;
				}
				*(std.nc**)self = tempNl_9;
			}
			*(std.nc**)self = tempNl_9;
		}
		std.nl* result = self;
		return result;
	}

	internal unsafe static std.nl* cea(std.nl* self, std.nc* _Pnode, std.ni* _Plist)
	{
		*(std.nc**)self = _Pnode;
		brn((std._Iterator_base0 *)self, (void *)_Plist);
		return self;
	}

	/// <summary>
	/// Follows the ccq link of nc nodes until the next node is flagged; cec does the same along
	/// cco.
	/// </summary>
	internal unsafe static std.nc* ceb(std.nc* _Pnode)
	{
		while (*ced(*(std.nc**)ccq(_Pnode)) == 0)
		{
			_Pnode = *(std.nc**)ccq(_Pnode);
		}
		std.nc* result = _Pnode;
		return result;
	}

	internal unsafe static std.nc* cec(std.nc* _Pnode)
	{
		while (*ced(*(std.nc**)cco(_Pnode)) == 0)
		{
			_Pnode = *(std.nc**)cco(_Pnode);
		}
		std.nc* result = _Pnode;
		return result;
	}

	internal unsafe static std.nc* cef(std.nj* self, UInt64 _Count)
	{
		std.nc* result = cek((std.np *)self, _Count);
		return result;
	}

	internal unsafe static std.ni* drd(std.mt* self)
	{
		std.ni* result = drh(drg((std.nm *)self));
		return result;
	}

	internal unsafe static std.mq* ceg(std.mq* _Pnode)
	{
		while (*cdi(*(std.mq**)cdg(_Pnode)) == 0)
		{
			_Pnode = *(std.mq**)cdg(_Pnode);
		}
		std.mq* result = _Pnode;
		return result;
	}

	internal unsafe static std.mq* cei(std.nk* self, UInt64 _Count)
	{
		std.mq* result = cel((std.nq *)self, _Count);
		return result;
	}

	internal unsafe static std.mw* cej(std.my* self, UInt64 _Count)
	{
		std.mw* result = cem((std.nh *)self, _Count);
		return result;
	}

	internal unsafe static std.nn* drg(std.nm* self)
	{
		std.nn* result = (std.nn*)self;
		return result;
	}

	internal unsafe static std.ni* drh(std.nn* self)
	{
		std.ni* result = (std.ni*)self;
		return result;
	}

	/// <summary>
	/// Asks bga for _Count elements of 56 bytes. cel uses the same size and cem uses 24, each
	/// matching the size its free path passes to bgb.
	/// </summary>
	internal unsafe static std.nc* cek(std.np* self, UInt64 _Count)
	{
		std.nc* result = (std.nc*)bga(_Count, 56, true);
		return result;
	}

	internal unsafe static std.mq* cel(std.nq* self, UInt64 _Count)
	{
		std.mq* result = (std.mq*)bga(_Count, 56, true);
		return result;
	}

	internal unsafe static std.mw* cem(std.nh* self, UInt64 _Count)
	{
		std.mw* result = (std.mw*)bga(_Count, 24, true);
		return result;
	}

	internal unsafe static std.nr* ceo(std.mf* self, std.nr* dest, std.mh* _Val)
	{
		cgl((std.ml *)self, dest, cgk(_Val));
		std.nr* result = dest;
		return result;
	}

	internal unsafe static std.ns* cep(std.ns* self, Int32* _Val1, CGmVector* _Val2)
	{
		cgn(self, cgh(_Val1), cgm(_Val2));
		std.ns* result = self;
		return result;
	}

	internal unsafe static std.nt* ceq(std.mg* self, std.nt* dest, std.ns* _Val)
	{
		cgp((std.mi *)self, dest, cgo(_Val));
		std.nt* result = dest;
		return result;
	}

	internal unsafe static std.nt* cer(std.mg* self, std.nt* dest, Int32* _Keyval)
	{
		cgq(self, dest, _Keyval);
		std.nt* result = dest;
		return result;
	}

	internal unsafe static CGmPointArray** cet(CGmPointArray** _Arg)
	{
		CGmPointArray** result = _Arg;
		return result;
	}

	internal unsafe static std.mn* cev(std.mn* self, std.my* _Al)
	{
		cgv((std.mz *)self, cgu(_Al));
		return self;
	}

	internal unsafe static std.mk* cex(std.mk* _Val)
	{
		std.mk* result = _Val;
		return result;
	}

	/// <summary>
	/// Searches from the node in the cdr slot, keeping the head as the result until a match is
	/// found. When cft accepts the node's key against _Keyval, it moves along the cbz link.
	/// Otherwise it records the node and moves along the cat link. It returns the last recorded
	/// node, or the head when cft accepted every key visited.
	/// </summary>
	internal unsafe static std.mq* cey(std.ml* self, Int32* _Keyval)
	{
		std.mq* tempMq_10 = *(std.mq**)cdr(self);
		std.mq* result = *(std.mq**)dqq((std.mv *)self);
		while (*cdo(tempMq_10) == 0)
		{
			if (cft(self, bzj(self, tempMq_10), _Keyval))
			{
				tempMq_10 = *(std.mq**)cbz(tempMq_10);
			}
			else
			{
				result = tempMq_10;
				tempMq_10 = *(std.mq**)cat(tempMq_10);
			}
		}
		std.mq* result0100 = result;
		return result0100;
	}

	/// <summary>
	/// Goes through cce, which returns self unchanged, so the allocator state of _Right is not
	/// copied.
	/// </summary>
	internal unsafe static std.my* cez(std.my* self, std.nh* _Right)
	{
		cce((std.nh *)self, cgx(_Right));
		return self;
	}

	internal unsafe static std.ms* cfb(std.ms* _Val)
	{
		std.ms* result = _Val;
		return result;
	}

	internal unsafe static std.nc** cfc(std.nc** _Val)
	{
		std.nc** result = _Val;
		return result;
	}

	/// <summary>
	/// caf calls this once for each of a node's three link fields before the node itself is freed.
	/// </summary>
	internal unsafe static void cfd(std.nj* self, std.nc** _Ptr)
	{
		cgz((std.np *)self, _Ptr);
	}

}
