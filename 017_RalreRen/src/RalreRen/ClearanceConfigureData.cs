/*
 * Holds clearance-check settings: thresholds, clash flags, a clearance color, and an ordered list
 * of height bands that each carry an RGB color. ColorRegionData pairs a height limit with a color,
 * and isInRange tests a rounded height against that limit. ColorRegionDataComparer orders bands by
 * limit and puts null first. ClearanceConfigureData's constructor fills in defaults, and its two
 * comparison methods match bands by list position, so the same bands in a different order count as
 * different.
 */
using System;
using System.Collections.Generic;

namespace RalreRen
{
	public class ColorRegionData
	{
		public ColorRegionData(double clearanceHeight, Byte colorR, Byte colorG, Byte colorB)
		{
			m_clearanceHeight = clearanceHeight;

			m_colorR = colorR;
			m_colorG = colorG;
			m_colorB = colorB;
		}

		public bool isEqual(ColorRegionData colorRegionData)
		{
			// Heights count as equal within 0.0001, which absorbs small floating-point drift; the
			// color bytes must match exactly.
			return (Math.Abs(m_clearanceHeight - colorRegionData.m_clearanceHeight) < 0.0001 &&
				m_colorR == colorRegionData.m_colorR &&
				m_colorG == colorRegionData.m_colorG &&
				m_colorB == colorRegionData.m_colorB);
		}

		public bool isInRange(double height)
		{
			// Rounding to one decimal decides the edge cases: against a 2200 limit, 2200.04 rounds
			// to 2200.0 and is in range, while 2200.06 rounds to 2200.1 and is not.
			double precisionHeight = Math.Round(height, 1);
			return precisionHeight <= m_clearanceHeight;
		}

		public double m_clearanceHeight; 

		public Byte m_colorR;
		public Byte m_colorG;
		public Byte m_colorB;
	}

	public class ColorRegionDataComparer : IComparer<ColorRegionData>
	{
		/// <summary>
		/// A null band sorts before any band. Two non-null bands are ordered only by
		/// m_clearanceHeight through double.CompareTo, so equal limits return 0 whatever their
		/// colors.
		/// </summary>
		public virtual int Compare(ColorRegionData color1, ColorRegionData color2) 
		{
			if (color1 == null) {
				if (color2 == null) {
					return 0;
				}
				else {
					return -1;
				}
			}
			if (color2 == null) {
				return 1;
			}
			else {
				double clearanceHeight1 = color1.m_clearanceHeight;
				return clearanceHeight1.CompareTo(color2.m_clearanceHeight);
			}
		}
	}

	public class ClearanceConfigureData
	{
		public static String ConfigureDataFileName = "configureData.cfd";

		public ClearanceConfigureData()
		{
			m_ignoreHeightForClearance = 4.921259842519685;
			m_expectedClearHeight = 7.874015748031495;
			m_bIsEnableRiseFallFloor = true;
			m_highestRiseFloor = 3.2808398950131235;
			m_lowestFallFloor = 4.921259842519685;
			m_bIsSupportSoftClash = true;
			m_bIsDoHardClashFirst = true;
			m_clearanceColorR = 255;
			m_clearanceColorG = 0;
			m_clearanceColorB = 0;
			// Bands are added in ascending limit order and end at 100000. Because isInRange tests
			// height <= limit, any rounded height up to that last limit falls inside at least one
			// band.
			m_colorRegionValues = new List<ColorRegionData>();
			m_colorRegionValues.Add(new ColorRegionData(2200, 255, 0, 0));
			m_colorRegionValues.Add(new ColorRegionData(2300, 255, 128, 64));
			m_colorRegionValues.Add(new ColorRegionData(2400, 255, 128, 255));
			m_colorRegionValues.Add(new ColorRegionData(2500, 255, 255, 0));
			m_colorRegionValues.Add(new ColorRegionData(2700, 128, 255, 128));
			m_colorRegionValues.Add(new ColorRegionData(3000, 128, 255, 255));
			m_colorRegionValues.Add(new ColorRegionData(3500, 175, 175, 95));
			m_colorRegionValues.Add(new ColorRegionData(4000, 154, 154, 205));
			m_colorRegionValues.Add(new ColorRegionData(4500, 0, 128, 255));
			m_colorRegionValues.Add(new ColorRegionData(100000, 0, 0, 255));
			// Both header text fields start empty, and neither comparison method looks at them.
			m_headerTextColor = "";
			m_headerTextHeight = "";
		}

		/// <summary>
		/// A null argument gives false. Doubles, flags and clearance color bytes are compared with
		/// exact ==, while the bands use isEqual's tolerance. Every result goes into bList and is
		/// ANDed afterwards, so all comparisons run even after one has failed.
		/// </summary>
		public bool IsSameConfigureData(ClearanceConfigureData configureData)
		{

			if (configureData == null)
			{
				return false;
			}

			List<bool> bList = new List<bool>();
			bList.Add(m_ignoreHeightForClearance == configureData.m_ignoreHeightForClearance);
			bList.Add(m_expectedClearHeight == configureData.m_expectedClearHeight);
			bList.Add(m_bIsEnableRiseFallFloor == configureData.m_bIsEnableRiseFallFloor);
			bList.Add(m_highestRiseFloor == configureData.m_highestRiseFloor);
			bList.Add(m_lowestFallFloor == configureData.m_lowestFallFloor);
			bList.Add(m_bIsSupportSoftClash == configureData.m_bIsSupportSoftClash);
			bList.Add(m_bIsDoHardClashFirst == configureData.m_bIsDoHardClashFirst);
			bList.Add(m_clearanceColorR == configureData.m_clearanceColorR);
			bList.Add(m_clearanceColorG == configureData.m_clearanceColorG);
			bList.Add(m_clearanceColorB == configureData.m_clearanceColorB);
			bool colorRegionEqual = true;
			// Bands are paired by index. A count mismatch is unequal without inspecting any item,
			// and the first differing pair stops the loop.
			if (m_colorRegionValues.Count == configureData.m_colorRegionValues.Count) {
				for (int i = 0; i < m_colorRegionValues.Count; i++) {
					ColorRegionData color1 = m_colorRegionValues[i];
					ColorRegionData color2 = configureData.m_colorRegionValues[i];
					if (!color1.isEqual(color2)) {
						colorRegionEqual = false;
						break;
					}
				}
			}
			else {
				colorRegionEqual = false;
			}

			bList.Add(colorRegionEqual);
			bool bIsSame = true;
			foreach (bool bItem in bList)
			{
				bIsSame = bIsSame && bItem;
			}

			return bIsSame;
		}

		/// <summary>
		/// Runs the same band-by-band check as IsSameConfigureData but has no null test, so the
		/// argument must not be null because its list is read directly.
		/// </summary>
		public bool IsSameColorRegionData(ClearanceConfigureData configureData)
		{

			bool colorRegionEqual = true;
			if (m_colorRegionValues.Count == configureData.m_colorRegionValues.Count) {
				for (int i = 0; i < m_colorRegionValues.Count; i++) {
					ColorRegionData color1 = m_colorRegionValues[i];
					ColorRegionData color2 = configureData.m_colorRegionValues[i];
					if (!color1.isEqual(color2)) {
						colorRegionEqual = false;
						break;
					}
				}
			}
			else {
				colorRegionEqual = false;
			}
		
			return colorRegionEqual;
		}

		public double m_ignoreHeightForClearance;
		public double m_expectedClearHeight;
		public bool m_bIsEnableRiseFallFloor;
		public double m_highestRiseFloor;
		public double m_lowestFallFloor;
		public bool m_bIsSupportSoftClash;
		public bool m_bIsDoHardClashFirst;
		public Byte m_clearanceColorR;
		public Byte m_clearanceColorG;
		public Byte m_clearanceColorB;
		/// <summary>
		/// Order matters here: both comparison methods match entries by index.
		/// </summary>
		public List<ColorRegionData> m_colorRegionValues;
		public String m_headerTextHeight;
		public String m_headerTextColor;
	}
}
