/*
 * Picks a family symbol for each pipe accessory and moves the near ends of its two connected pipes
 * so that the gap between them equals the distance between the symbol's two connector origins.
 * GetAvailableSymbol resolves the accessory's category group and family name to an id, reads that
 * id's candidate symbols from a cache supplied by the caller, and keeps the one whose mean
 * connector diameter is closest to the accessory's size. PreprocessAccessoryPostion calls it once
 * per accessory and then edits the pipe segments' end points in place.
 */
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
        /// <summary>
        /// Per-accessory record: the old parameter range 0 to 1 runs from the first pipe's near end
        /// to the second's, and the new range is the part the symbol's connectors take up.
        /// m_bInverse holds whether the first pipe's start point was its near end. m_bFlexible is
        /// true when either pipe is a flex pipe.
        /// </summary>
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

        /// <summary>
        /// Returns false when the category group or family name has no mapped id, or when the cache
        /// has no entry for that id; otherwise returns true with the closest symbol in retSymbol.
        /// </summary>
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
            // The target diameter is the mean of the accessory's own SizeList. Without sizes, it
            // falls back to the width of the first connected element whose exact type is
            // RevitMEPSegment. If neither is found, it stays 0, so the symbol with the smallest
            // mean diameter wins.
            double dAvgDiameter = 0.0;
            List<double> lstDia = fa.SizeList;
            if ( null !=lstDia  &&lstDia.Count > 0)
            {
                foreach ( double dSize in fa.SizeList)
                {
                    dAvgDiameter += dSize;
                }
                dAvgDiameter = dAvgDiameter / fa.SizeList.Count;
            }
            else
            {
                List<RevitElement> lstRevitBranch = new List<RevitElement>(fa.ConnectedElements.Values);
                if (lstRevitBranch.Count > 0)
                {
                    foreach (RevitElement rBranch in lstRevitBranch)
                    {
                        // This is an exact type comparison, so elements of types derived from
                        // RevitMEPSegment are passed over here.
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
                // A symbol with no connectors counts as diameter 0.
                if (ctorPair.Value.Count > 0)
                {
                    foreach (ConnectorPP ctor in ctorPair.Value)
                    {
                        dDia += ctor.Diameter;
                    }
                    dDia = dDia / ctorPair.Value.Count;
                }

                double dDiaDiff = dDia - dAvgDiameter;
                // Because the comparison is strict, the first symbol found wins a tie.
                if ( Math.Abs(dDiaDiff) < dMinDiameterDiff)
                {
                    dMinDiameterDiff = Math.Abs(dDiaDiff);
                    retSymbol = ctorPair;
                }
            }

            // With an empty cache entry this still returns true, but retSymbol is left at its
            // default value. The caller's null check on Value then skips the accessory.
            return true;

        }

        /// <summary>
        /// Fits each pipe accessory between its two pipes: the gap the exchange file left between the
        /// pipes' near ends (t 0 to 1 along it) becomes the chosen symbol's connector span, centred
        /// where the gap was, by moving those pipe ends. Accessories without a symbol or without two
        /// connected pipes are left as they are.
        /// </summary>
        public static void PreprocessAccessoryPostion(RevitDocument revitDoc, RevitIdMap mapSetting,
            Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache)
        {
            Dictionary<int, RevitFamilyInstance> accessories;
            if (!revitDoc.MEPFamilyInstances.TryGetValue(EnumRevitCategory.PipeFittingAccess, out accessories))
            {
                return;
            }
            foreach (RevitFamilyInstance fa in accessories.Values)
            {
                KeyValuePair<FamilySymbol, List<ConnectorPP>> symbol = new KeyValuePair<FamilySymbol, List<ConnectorPP>>();
                // The span is measured between exactly two connector origins, so symbols with any
                // other connector count, or with a missing origin, cannot be fitted.
                if (!GetAvailableSymbol(fa, mapSetting, familyIdToSymbolsCache, ref symbol) || symbol.Value == null || symbol.Value.Count != 2
                    || symbol.Value[0].Origin == null || symbol.Value[1].Origin == null)
                {
                    continue;
                }
                List<RevitMEPSegment> pipes = new List<RevitMEPSegment>();
                foreach (RevitElement connected in fa.ConnectedElements.Values)
                {
                    if (connected is RevitMEPSegment)
                    {
                        pipes.Add((RevitMEPSegment)connected);
                    }
                }
                if (pipes.Count != 2)
                {
                    continue;
                }
                Point3D centre = new Point3D((fa.BoudingBoxMin.X + fa.BoudingBoxMax.X) * 0.5, (fa.BoudingBoxMin.Y + fa.BoudingBoxMax.Y) * 0.5, (fa.BoudingBoxMin.Z + fa.BoudingBoxMax.Z) * 0.5);
                // The near end of each pipe is the one closer to the centre of the accessory's
                // bounding box. When both ends are equally close, the end point is used.
                bool start0 = pipes[0].StartPoint.DistanceTo(centre) < pipes[0].EndPoint.DistanceTo(centre);
                bool start1 = pipes[1].StartPoint.DistanceTo(centre) < pipes[1].EndPoint.DistanceTo(centre);
                Point3D a = start0 ? pipes[0].StartPoint : pipes[0].EndPoint;
                Point3D b = start1 ? pipes[1].StartPoint : pipes[1].EndPoint;
                double gap = a.DistanceTo(b);
                double span = symbol.Value[0].Origin.DistanceTo(symbol.Value[1].Origin);
                // A zero gap would divide by zero below, and a gap already equal to the span needs
                // no change.
                if (gap < 1e-6 || Math.Abs(gap - span) < 1e-6)
                {
                    continue;
                }
                PreAccessoryData data = new PreAccessoryData();
                data.Element = fa;
                data.m_bInverse = start0;
                data.m_bFlexible = pipes[0].RevitCateGroup == EnumRevitCategory.FlexPipeCurves || pipes[1].RevitCateGroup == EnumRevitCategory.FlexPipeCurves;
                data.m_oldt0 = 0.0;
                data.m_oldt1 = 1.0;
                // The new span is centred on the midpoint of the gap. Example: gap 10 and span 4
                // give t0 = 0.3 and t1 = 0.7, so the ends land 3 and 7 from a, which is 4 apart.
                // When the span is larger than the gap, t0 falls below 0 and t1 rises above 1, so
                // both ends move back away from each other.
                data.m_newt0 = 0.5 - span / (2.0 * gap);
                data.m_newt1 = 0.5 + span / (2.0 * gap);
                Point3D newA = new Point3D(a.X + (b.X - a.X) * data.m_newt0, a.Y + (b.Y - a.Y) * data.m_newt0, a.Z + (b.Z - a.Z) * data.m_newt0);
                Point3D newB = new Point3D(a.X + (b.X - a.X) * data.m_newt1, a.Y + (b.Y - a.Y) * data.m_newt1, a.Z + (b.Z - a.Z) * data.m_newt1);
                // Only the near end of each pipe moves; the far ends stay where they were.
                if (start0) pipes[0].StartPoint = newA; else pipes[0].EndPoint = newA;
                if (start1) pipes[1].StartPoint = newB; else pipes[1].EndPoint = newB;
            }
        }
    }
}
