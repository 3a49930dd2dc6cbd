/*
 * Computes the outer surface of a part described by IPartDimensions and builds enlarged copies of
 * such dimensions. PartDimensionCalculator converts every dimension from its configured unit to
 * metres. It adds length times perimeter for the main run and for each branch, plus the area of
 * each closed end, then converts the square-metre total to the requested area unit. PartDimensions
 * is a list-backed IPartDimensions that can only be made by copying another one, optionally with
 * every cross-section enlarged by a given value.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
namespace Welvidor.BelviLix.Common.Geometry
{
	public class PartDimensionCalculator
	{
		/// <summary>
		/// Unit of both cross-section sizes and run lengths, fixed for the calculator's lifetime.
		/// </summary>
		private ForgeTypeId dimUnit;

		public PartDimensionCalculator(ForgeTypeId dimUnit)
		{
			this.dimUnit = dimUnit;
		}

		/// <returns>Value of the resulting surface</returns>
		public double CalculateSurfaceOf(IPartDimensions dimensions, ForgeTypeId areaUnit)
		{
			// The side surface of a run is its length times the perimeter of its cross-section.
			Func<DimensionData, double, double> perimeterFunction = new Func<DimensionData, double, double>((DimensionData dim, double len) =>
			{
				return len * dim.Perimeter;
			});

			// Closed ends contribute their cross-section area, and the length argument is ignored.
			Func<DimensionData, double, double> areaFunction = new Func<DimensionData, double, double>((DimensionData dim, double len) =>
			{
				return dim.Area();
			});

			DimensionExtent mainDimensions = dimensions.MainDimension;
			double resultSurface = ApplyFuncToConverted(mainDimensions.Dimensions, mainDimensions.Length, perimeterFunction);
			for (short i = 0; i < dimensions.BranchCount; i++)
			{
				DimensionExtent branchDimensions = dimensions.BranchDimension(i);
				resultSurface += ApplyFuncToConverted(branchDimensions.Dimensions, branchDimensions.Length, perimeterFunction);
			}
			for (short i = 0; i < dimensions.ClosedEndCount; i++)
			{
				// Ends have no length, so 0 is passed.
				resultSurface += ApplyFuncToConverted(dimensions.EndDimension(i), 0, areaFunction);
			}

			// Example: with millimetres as dimUnit, a 2000 mm run whose perimeter is 1000 mm gives
			// 2 × 1 = 2 m², which is then converted to areaUnit.
			return UnitUtils.Convert(resultSurface, UnitTypeId.SquareMeters, areaUnit);
		}

		private double ApplyFuncToConverted(DimensionData dim, double len, Func<DimensionData, double, double> fnc)
		{
			// A zero cross-section adds nothing and skips the unit conversion.
			if (dim.IsZero) { return 0; }

			// The dimension and the length are both converted to metres before fnc runs, which is
			// why the running sum is in square metres.
			return fnc(dim.Converted(dimUnit, UnitTypeId.Meters), UnitUtils.Convert(len, dimUnit, UnitTypeId.Meters));
		}
	}
	public class PartDimensions : IPartDimensions
	{
		List<DimensionExtent> branchDimensions = new List<DimensionExtent>();
		List<DimensionData> endDimensions = new List<DimensionData>();

		/// <summary>
		/// Private, so instances come only from CreateClone or EnlargedCopy.
		/// </summary>
		private PartDimensions()
		{
		}

		public short BranchCount { get; private set; }

		public short ClosedEndCount { get; private set; }

		public DimensionExtent MainDimension { get; private set; }

		/// <summary>
		/// The counts and the main dimension are taken as they are. The branch and end lists are
		/// filled through the interface accessors, so ipd must return an entry for every index
		/// below its counts.
		/// </summary>
		public static PartDimensions CreateClone(IPartDimensions ipd)
		{
			PartDimensions newpd = new PartDimensions();

			newpd.BranchCount = ipd.BranchCount;
			newpd.ClosedEndCount = ipd.ClosedEndCount;
			newpd.MainDimension = ipd.MainDimension;

			for (short i = 0; i < ipd.BranchCount; i++)
			{
				newpd.branchDimensions.Add(ipd.BranchDimension(i));
			}
			for (short i = 0; i < ipd.ClosedEndCount; i++)
			{
				newpd.endDimensions.Add(ipd.EndDimension(i));
			}
			return newpd;
		}

		public static PartDimensions EnlargedCopy(IPartDimensions ipd, double val)
		{
			PartDimensions newpd = CreateClone(ipd);

			DimensionExtent oldd = ipd.MainDimension;
			// Every cross-section, whether main, branch or end, is replaced by EnlargeCopy(val),
			// while run lengths stay unchanged.
			newpd.MainDimension = new DimensionExtent(oldd.Dimensions.EnlargeCopy(val), oldd.Length);

			for (int i = 0; i < newpd.BranchCount; i++)
			{
				DimensionExtent oldbd = newpd.branchDimensions[i];
				newpd.branchDimensions[i] = new DimensionExtent(oldbd.Dimensions.EnlargeCopy(val), oldbd.Length);
			}
			for (int i = 0; i < newpd.ClosedEndCount; i++)
			{
				DimensionData oldd2 = newpd.endDimensions[i];
				newpd.endDimensions[i] = oldd2.EnlargeCopy(val);
			}
			return newpd;
		}

		public DimensionExtent BranchDimension(short branchIndex)
		{
			// Only the upper bound is checked here. A negative index reaches the list indexer,
			// which throws ArgumentOutOfRangeException.
			if (branchIndex >= branchDimensions.Count)
				throw new IndexOutOfRangeException();
			return branchDimensions[branchIndex];
		}

		public DimensionData EndDimension(short endIndex)
		{
			if (endIndex >= endDimensions.Count)
				throw new IndexOutOfRangeException();
			return endDimensions[endIndex];
		}
	}
}
