/*
 * Holds clash-detection settings: per-discipline soft tolerances, a hard tolerance, phase options,
 * run flags and the RGB bytes for hard and soft highlight colors. The constructor sets every
 * tolerance to zero, turns soft clash on with hard clash first, and picks red for hard clashes and
 * yellow for soft ones. IsSameConfigureData compares a subset of these fields. ColorSoft and
 * ColorHard turn the stored bytes into Revit ColorWithTransparency values on each read.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RalreRen
{
	public class ConfigureData
	{
		public ConfigureData()
		{
			m_softClashToleranceOfVentilation = 0;
			m_softClashToleranceOfPiping = 0;
			m_softClashToleranceOfConduit = 0;
			m_softClashToleranceOfElectrical_a = 0;
			m_softClashToleranceOfElectrical_b = 0;
			m_softClashToleranceOfElectrical_c = 0;
			m_softClashPipingLessThan = 0;
			m_softClashConduitLessThan = 0;
			m_hardClashTolerance = 0;
			m_bIsSupportSoftClash = true;
			m_bIsDoHardClashFirst = true;
			m_bIsIgnoreClashCoveredByBuildersworkOpenings = false;
			m_SelectPhaseIndex = 100;
			m_bIsRunOnlyInSelectedPhase = false;
			
			m_hardClashColorR = 255;// Default hard-clash color
			m_hardClashColorG = 0;
			m_hardClashColorB = 0;

			m_softClashColorR = 255;// Default soft-clash color
			m_softClashColorG = 255;
			m_softClashColorB = 0;		
		}
		public bool m_bIsIgnoreClashCoveredByBuildersworkOpenings;
		public int m_SelectPhaseIndex;
		public bool m_bIsRunOnlyInSelectedPhase;
		public double m_softClashToleranceOfVentilation;
		public double m_softClashToleranceOfPiping;
		public double m_softClashToleranceOfConduit;
		public double m_softClashToleranceOfElectrical_a;
		public double m_softClashToleranceOfElectrical_b;
		public double m_softClashToleranceOfElectrical_c;
		public double m_softClashPipingLessThan;
		public double m_softClashConduitLessThan;
		public bool m_bIsSupportSoftClash;
		public bool m_bIsDoHardClashFirst;
		public Byte m_hardClashColorR;
		public Byte m_hardClashColorG;
		public Byte m_hardClashColorB;
		public Byte m_softClashColorR;
		public Byte m_softClashColorG;
		public Byte m_softClashColorB;

		/// <summary>
		/// Returns false for null, and otherwise true only when every listed field matches exactly
		/// with ==. The hard tolerance, the phase index and phase-only flag, and the two "less
		/// than" values are not in the list, so two objects differing only in those fields count as
		/// the same.
		/// </summary>
		public bool IsSameConfigureData(ConfigureData configureData)
		{
			if (configureData == null)
			{
				return false;
			}

			List<bool> bList = new List<bool>();
			bList.Add(m_bIsIgnoreClashCoveredByBuildersworkOpenings == configureData.m_bIsIgnoreClashCoveredByBuildersworkOpenings);
			bList.Add(m_softClashToleranceOfVentilation == configureData.m_softClashToleranceOfVentilation);
			bList.Add(m_softClashToleranceOfPiping == configureData.m_softClashToleranceOfPiping);
			bList.Add(m_softClashToleranceOfConduit == configureData.m_softClashToleranceOfConduit);
			bList.Add(m_softClashToleranceOfElectrical_a == configureData.m_softClashToleranceOfElectrical_a);
			bList.Add(m_softClashToleranceOfElectrical_b == configureData.m_softClashToleranceOfElectrical_b);
			bList.Add(m_softClashToleranceOfElectrical_c == configureData.m_softClashToleranceOfElectrical_c);
			bList.Add(m_bIsSupportSoftClash == configureData.m_bIsSupportSoftClash); 
			bList.Add(m_bIsDoHardClashFirst == configureData.m_bIsDoHardClashFirst); 
			bList.Add(m_hardClashColorR == configureData.m_hardClashColorR);
			bList.Add(m_hardClashColorG == configureData.m_hardClashColorG);
			bList.Add(m_hardClashColorB == configureData.m_hardClashColorB);
			bList.Add(m_softClashColorR == configureData.m_softClashColorR);
			bList.Add(m_softClashColorG == configureData.m_softClashColorG);
			bList.Add(m_softClashColorB == configureData.m_softClashColorB);

			// All fifteen results are ANDed after they have all been collected, so there is no
			// early exit.
			bool bIsSame = true;
			foreach (bool bItem in bList)
			{
				bIsSame = bIsSame && bItem;
			}

			return bIsSame;
		}

		public double m_hardClashTolerance;

		/// <summary>
		/// Each read builds a new value from the current bytes, so changes to the soft color fields
		/// show on the next read. The transparency is fixed at 128u.
		/// </summary>
		public ColorWithTransparency ColorSoft
		{
			get
			{
				return new ColorWithTransparency(m_softClashColorR, m_softClashColorG, m_softClashColorB, 128u);
			}
		}

		/// <summary>
		/// Builds the hard-clash value the same way as ColorSoft, from the hard color bytes with
		/// the same fixed transparency.
		/// </summary>
		public ColorWithTransparency ColorHard
		{
			get
			{
				return new ColorWithTransparency(m_hardClashColorR, m_hardClashColorG, m_hardClashColorB, 128u);
			}
		}
	}
}
