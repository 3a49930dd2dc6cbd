using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitElement = ObriLia.RevitElement;
using ObriLia;
using Point = Autodesk.Revit.DB.Point;
using Line = Autodesk.Revit.DB.Line;

namespace FenroRia
{
    class PreprocessAccessory
    {
        public class PreAccessoryData
        {
            public double m_oldt0;
            public double m_oldt1;
            public double m_newt0;
            public double m_newt1;
            public bool m_bInverse;

            public bool m_bFlexible;
            public RevitElement Element;

        }

        public static bool GetAvailableSymbol( RevitFamilyInstance fa,
            RevitIdMap mapSetting,
            Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache,
            ref KeyValuePair<FamilySymbol, List<ConnectorPP>> retSymbol)
        {
            //Find family symbol
            int structType = -1;
            Dictionary<string, int> retFamilyIdDict = null;
            if (mapSetting.FamilyMap.TryGetValue(fa.RevitCateGroup, out retFamilyIdDict))
            {
                // TryGetValue sets structType to 0 when the family name is absent, so a missing
                // name passes the -1 check and the lookup runs with id 0.
                retFamilyIdDict.TryGetValue(fa.FamilyName, out structType);
            }

            if (structType == -1)
            {
                return false;
            }

            //Find all available symbols 
            Dictionary<FamilySymbol, List<ConnectorPP>> retSymbos = null;
            if (!familyIdToSymbolsCache.TryGetValue(structType, out retSymbos))
            {
                return false;
            }

            //Find the best symbol
            double dMinDiameterDiff = double.MaxValue;
            double dAvgDiameter = 0.0;
            List<double> lstDia = fa.SizeList;
            if ( null !=lstDia  &&lstDia.Count > 0)
            {
                foreach ( double dSize in fa.SizeList)
                {
                    dAvgDiameter += dSize;
                }
                // Sizes 100, 150 and 200 give an average of 150.
                dAvgDiameter = dAvgDiameter / fa.SizeList.Count;
            }
            else
            {
                // Only the first connected element of exact type RevitMEPSegment counts;
                // subclasses are skipped, and with none found the target stays 0.
                List<RevitElement> lstRevitBranch = new List<RevitElement>(fa.ConnectedElements.Values);
                if (lstRevitBranch.Count > 0)
                {
                    foreach (RevitElement rBranch in lstRevitBranch)
                    {
                        if (rBranch.GetType() == typeof(RevitMEPSegment))
                        {
                            dAvgDiameter = ((RevitMEPSegment)rBranch).Width;
                            break;
                        }
                    }
                }
            }

            foreach (KeyValuePair<FamilySymbol, List<ConnectorPP>> ctorPair in retSymbos)
            {
                double dDia = 0;
                // A type with no connectors averages to 0, so it wins when the element size is
                // also 0.
                if (ctorPair.Value.Count > 0)
                {
                    foreach (ConnectorPP ctor in ctorPair.Value)
                    {
                        dDia += ctor.Diameter;
                    }
                    dDia = dDia / ctorPair.Value.Count;
                }

                // Distance is absolute, so a type larger or smaller by the same amount scores the
                // same; on a tie the type met first in the dictionary's enumeration is kept.
                double dDiaDiff = dDia - dAvgDiameter;
                // Strict less-than with a MaxValue start means the first type is always taken, so
                // true is returned with retSymbol set whenever the cache entry has any types.
                if ( Math.Abs(dDiaDiff) < dMinDiameterDiff)
                {
                    dMinDiameterDiff = Math.Abs(dDiaDiff);
                    retSymbol = ctorPair;
                }
            }

            return true;

        }
    }
}
