/*
 * Works out, for a section through a group of MEP elements, which elements each vertical rod of a
 * support or hanger frame carries, which side each rod faces, and the clearance and bottom values
 * stored on those rods. A constructor stores the MEP list and reference point, and the
 * four-argument constructor also stores the support/hanger type and the Z range of the vertical
 * lines. GetMEPDataForSingleLine is the main entry point. It layers m_lstMep with
 * SHCalculateSize.SeparateLayers, orders the rods by X and pairs each rod with a neighbour. It
 * then uses the FindSelectedIndex, FindLinkHorizonLineIsLeft and FindHorizonForVertical helpers to
 * locate horizontal edges touching a rod. FindMEPDataForEveryLine and GetDistanceSHtoPipes then
 * pick the elements for each rod and measure their distances. GetDefaultUpDir separately derives
 * an up vector from the same MEP list.
 */
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using RenroTix;

namespace ZalveZo
{
    public partial class AutoIntergratedDraw
    {
        /// <summary>
        /// MEP elements this object works on. Both constructors assign it, GetMEPDataForSingleLine
        /// layers it, and GetDefaultUpDir reads its first item only after checking Count.
        /// </summary>
        private MEPDataList m_lstMep = null;
        /// <summary>
        /// Origin passed to every SeparateLayers call, and the point the horizontal section plane
        /// passes through in GetDefaultUpDir.
        /// </summary>
        private Point3D m_ptRef;
        private Vector3D m_vtRef;
        /// <summary>
        /// Only the four-argument constructor sets this. GetMEPDataForSingleLine uses its own
        /// iSupportHanger parameter rather than this field.
        /// </summary>
        private int m_iSupportHanger = 0;
        private double m_dScale = 0;
        /// <summary>
        /// The min starts at Double.MaxValue and the max at Double.MinValue, so the first compared
        /// Z replaces each. If no vertical line is scanned, both keep these sentinel values.
        /// </summary>
        private double m_dMinz = Double.MaxValue;
        private double m_dMaxz = Double.MinValue;

        /// <summary>
        /// Leaves the support/hanger type at 0 and the Z range at its sentinels.
        /// </summary>
        public AutoIntergratedDraw(MEPDataList lstMep, Point3D ptRef)
        {
            m_lstMep = lstMep;
            m_ptRef = ptRef;
        }

        /// <summary>
        /// Records the vertical extent of the given lines as m_dMinz..m_dMaxz before storing the
        /// type, lines, MEP list and reference point.
        /// </summary>
        public AutoIntergratedDraw(int iSHType, List<SHSingleLine> shList, MEPDataList lstMep, Point3D ptRef)
        {
            m_dMinz = Double.MaxValue;
            m_dMaxz = Double.MinValue;
            SHSingleLine d_Curr = null;
            // A list with a single line is not scanned, so its Z range stays at the sentinels.
            if (shList != null && shList.Count > 1)
            {
                foreach(SHSingleLine d_Line in shList)
                {
                    d_Curr = d_Line as SHSingleLine;

                    // Only vertical lines count. The maximum is taken from end points and the
                    // minimum from start points, never the other way round.
                    if(d_Curr.IsVertical)
                    {
                        if(d_Curr.m_endPt.Z > m_dMaxz)
                        {
                            m_dMaxz = d_Curr.m_endPt.Z;
                        }
                        if(d_Curr.m_startPt.Z < m_dMinz)
                        {
                            m_dMinz = d_Curr.m_startPt.Z;
                        }
                    }
                }
            }
            m_iSupportHanger = iSHType;
            m_shList = shList;
            m_lstMep = lstMep;
            m_ptRef = ptRef;

        }

        /// <summary>
        /// Builds a map from edge index to the MEP elements that vertical edge carries, fills
        /// lstBundaryIndex with the outermost rods, and records in dictIsLeftSide each rod's side
        /// flag. As a side effect it writes m_LTRTValue and m_ED on rods in allSHSingleEdgeLine.
        /// The per-rod side flags all pass through bLast, which is derived from the active view and
        /// bPositive.
        /// </summary>
        public Dictionary<int, MEPDataList> GetMEPDataForSingleLine(bool bPositive, double dVerticalWidth, Plane secPlane, int iSupportHanger, List<SHSingleEdgeInstance> allSHSingleEdgeLine, ref List<int> lstBundaryIndex, ref Dictionary<int, bool> dictIsLeftSide)
        {
            List<int> lstIndex = null;
            MEPDataList lstMEPData = null;
            MEPDataList lstAdd = null;
            Dictionary<int, MEPDataList> mapIndextoMEP = null;
            MEPModelData d = null;
            List<Point3D> lstPtLeftButtom = null;
            List<Point3D> lstPtRightTop = null;
            MEPDataList lstAddInfo = null;
            Dictionary<int, List<MEPDataForCal>> mapDat = null;
            double x1 = 5.0;
            double x2 = x1;
            double z1 = 5.0;
            double z2 = z1;
            bool bLast = false;
            int iIndex = -1;
            int iPrev = -1;
            bool bTmp;

            Vector3D vActive = new Vector3D(0, 0, 0);
            double dDotThreshold = 0.05;
            bool bSameWithActive = false;
            // bLast becomes true only when the section normal and the view direction are parallel
            // and point the same way, and false when they are opposite. If there is no active
            // view, or the two are not parallel, it stays false at this point.
            if (SHCommonLogic.GetActiveViewDirection(ref vActive))
            {
                if (SHGeometryUitl.IsParallel(secPlane.Normal, vActive, dDotThreshold))
                {
                    bSameWithActive = true;
                    if (SHGeometryUitl.IsOpposite(secPlane.Normal, vActive, dDotThreshold))
                    {
                        bLast = false;
                    }
                    else
                    {
                        bLast = true;
                    }
                }
            }
            // When the two are not parallel, a negative section direction inverts bLast. For
            // example, if the view is not parallel and bPositive is false, bLast ends up true.
            if (!bPositive && !bSameWithActive)
            {
                bLast = bLast ? false : true;
            }

            mapIndextoMEP = new Dictionary<int, MEPDataList>();
            // A null boundary list is created here, but dictIsLeftSide is used as given. The
            // caller must pass a dictionary that does not already hold any of the rod indices,
            // because Dictionary.Add throws on a repeated key.
            if (lstBundaryIndex == null)
            {
                lstBundaryIndex = new List<int>();
            }
            // Orders the rods that are not LeftB by the X of their start point.
            // SortedDictionary.Add throws if two rods share the same X.
            SortedDictionary<double, int> sorDect = new SortedDictionary<double, int>();
            for (int i = 0; i < allSHSingleEdgeLine.Count; ++i)
            {
                if (allSHSingleEdgeLine[i].IsVertical)
                {
                    // LeftB rods skip the sorting and pairing below; they take their own m_mepData
                    // list as their entry in the result.
                    if (allSHSingleEdgeLine[i].m_lineSide == SHSingleLineSide.SHLineLeftB)
                    {
                        mapIndextoMEP.Add(i, allSHSingleEdgeLine[i].m_mepData);
                    }
                    else
                    {
                        sorDect.Add(allSHSingleEdgeLine[i].m_oriStartPt.X, i);
                    }
                }
            }


            mapDat = null;
            // Layers are computed along the active view direction when one exists, and otherwise
            // with a zero vector.
            if (!SHCommonLogic.GetActiveViewDirection(ref vActive))
            {
                Vector3D vUpDir = new Vector3D(0, 0, 0);
                mapDat = SHCalculateSize.SeparateLayers(null, m_lstMep, m_ptRef, vUpDir, 0);
            }
            else
            {
                mapDat = SHCalculateSize.SeparateLayers(null, m_lstMep, m_ptRef, vActive, 0);
            }

            lstPtLeftButtom = new List<Point3D>();
            lstPtRightTop = new List<Point3D>();
            lstMEPData = new MEPDataList();
            double dMinYu = Double.MaxValue;
            double dMaxZ = Double.MinValue;

            foreach (KeyValuePair<int, List<MEPDataForCal>> curDat in mapDat)
            {
                double xMin = Double.MaxValue;
                double xMax = Double.MinValue;
                double yMin = Double.MaxValue;
                double yMax = Double.MinValue;
                double zMin = Double.MaxValue;
                double zMax = Double.MinValue;

                // Flattens every layer into three parallel lists: box minimum corners, box maximum
                // corners and the element itself, all at the same index. The paired Y/Z swaps
                // cancel out, so each point is (XMin, YMin, ZMin) or (XMax, YMax, ZMax) of the
                // data.
                foreach (MEPDataForCal data in curDat.Value)
                {
                    xMin = data.XMin;
                    xMax = data.XMax;
                    yMin = data.ZMin;
                    yMax = data.ZMax;
                    zMin = data.YMin;
                    zMax = data.YMax;
                    d = data.PipeData;

                    Point3D ptStart = new Point3D(xMin, zMin, yMin);
                    Point3D ptEnd = new Point3D(xMax, zMax, yMax);
                    lstPtLeftButtom.Add(ptStart);
                    lstPtRightTop.Add(ptEnd);
                    lstMEPData.Add(d);
                    if (yMin < dMinYu)
                    {
                        dMaxZ = (xMin + xMax) / 2.0;
                        dMinYu = yMin;
                    }
                }
            }

            // lstIndex holds edge indices in ascending X. The positions in this list, not the edge
            // indices, are what iPrev refers to below.
            lstIndex = new List<int>();
            foreach (KeyValuePair<double, int> kvp in sorDect)
            {
                lstIndex.Add(kvp.Value);
            }

            List<int> dictKeys = new List<int>();
            foreach (int i in mapIndextoMEP.Keys)
            {
                dictKeys.Add(i);
            }
            // For each LeftB rod, finds the horizontal LeftB edge sharing an element at its start.
            // The side flag is taken from which end of that horizontal touches, and it is inverted
            // when bLast is true.
            foreach (int indexV in mapIndextoMEP.Keys)
            {
                iPrev = -1;
                bool l = FindSelectedIndex(allSHSingleEdgeLine, indexV, ref iPrev);
                if (bLast)
                {
                    l = l ? false : true;
                }
                // The map holds the rod's own m_mepData list object, so adding the horizontal's
                // elements here also changes the rod's list.
                if (iPrev != -1)
                {
                    lstAddInfo = mapIndextoMEP[indexV];
                    foreach (MEPModelData pip in allSHSingleEdgeLine[iPrev].m_mepData)
                    {
                        if (!lstAddInfo.Contains(pip))
                        {
                            lstAddInfo.Add(pip);
                        }
                    }
                }
                dictIsLeftSide.Add(indexV, l);
            }

            // Each rod is paired with a neighbouring position (iPrev) whose X bounds the window
            // used to pick elements. The first and last rods are boundaries; the middle rods
            // choose a neighbour by type.
            for (int i = 0; i < lstIndex.Count; ++i)
            {
                iIndex = -1;
                iPrev = -1;
                bool bBoudary = false;

                if (i == 0)
                {
                    // The first rod pairs with the second sorted rod, or with itself when it is
                    // the only one.
                    iPrev = lstIndex.Count > 1 ? 1 : 0;
                    bBoudary = true;
                    lstBundaryIndex.Add(lstIndex[i]);
                    // Boundary side rule: the first rod's flag is !bLast for hangers (type 1) and
                    // bLast otherwise. The last rod gets the opposite flag.
                    if (iSupportHanger == 1)
                    {
                        if (bLast)
                        {
                            dictIsLeftSide.Add(lstIndex[i], false);
                        }
                        else
                        {
                            dictIsLeftSide.Add(lstIndex[i], true);
                        }
                    }
                    else
                    {
                        if (bLast)
                        {
                            dictIsLeftSide.Add(lstIndex[i], true);
                        }
                        else
                        {
                            dictIsLeftSide.Add(lstIndex[i], false);
                        }
                    }
                }
                else if (i == lstIndex.Count - 1)
                {
                    // With exactly two rods, the two rods pair with each other.
                    iPrev = lstIndex.Count - 2;
                    bBoudary = true;
                    lstBundaryIndex.Add(lstIndex[i]);
                    if (iSupportHanger == 1)
                    {
                        if (bLast)
                        {
                            dictIsLeftSide.Add(lstIndex[i], true);
                        }
                        else
                        {
                            dictIsLeftSide.Add(lstIndex[i], false);
                        }
                    }
                    else
                    {
                        if (bLast)
                        {
                            dictIsLeftSide.Add(lstIndex[i], false);
                        }
                        else
                        {
                            dictIsLeftSide.Add(lstIndex[i], true);
                        }
                    }
                }
                else
                {
                    // Middle positions always have both a previous and a next neighbour, so i - 1
                    // and i + 1 are valid here.
                    bBoudary = false;
                    bool bFirstγ = false;
                    if (allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHLeft)
                    {
                        iIndex = -1;
                        bFirstγ = true;
                        bTmp = true;
                        x2 = Math.Min(allSHSingleEdgeLine[lstIndex[i - 1]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i - 1]].m_oriEndPt.Z);
                        x1 = Math.Min(allSHSingleEdgeLine[lstIndex[i]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i]].m_oriEndPt.Z);
                        z1 = Math.Min(allSHSingleEdgeLine[lstIndex[i + 1]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i + 1]].m_oriEndPt.Z);
                        if (x2 < x1 || Math.Abs(x2 - x1) < 5)
                        {
                            bTmp = true;
                        }
                        else
                        {
                            bTmp = false;
                        }
                        // The helper decides the direction. If a horizontal edge ends at this
                        // rod's start, the rod pairs with the previous rod and takes bLast as its
                        // flag. If one starts there, the rod pairs with the next rod and takes
                        // !bLast. If none touches, the helper returns true and iIndex stays -1.
                        bTmp = FindLinkHorizonLineIsLeft(lstIndex[i], allSHSingleEdgeLine, ref iIndex);
                        if (bTmp)
                        {
                            iPrev = i - 1;
                            if (!bLast)
                            {
                                dictIsLeftSide.Add(lstIndex[i], false);
                            }
                            else
                            {
                                dictIsLeftSide.Add(lstIndex[i], true);
                            }
                            
                        }
                        else
                        {
                            iPrev = i + 1;
                            if (bLast)
                            {
                                dictIsLeftSide.Add(lstIndex[i], false);
                            }
                            else
                            {
                                dictIsLeftSide.Add(lstIndex[i], true);
                            }
                        }
                    }
                    else if (allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHRight)
                    {
                        bFirstγ = false;
                        // Right rods pair with the next rod when bLast is set and the previous rod
                        // otherwise, and their flag is always true.
                        bTmp = bLast;
                        if (bTmp)
                        {
                            iPrev = i + 1;
                        }
                        else
                        {
                            iPrev = i - 1;
                        }
                        dictIsLeftSide.Add(lstIndex[i], true);
                    }
                    else if (allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHMedium)
                    {
                        bFirstγ = true;
                        z2 = Math.Max(allSHSingleEdgeLine[lstIndex[i - 1]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i - 1]].m_oriEndPt.Z);
                        z1 = Math.Max(allSHSingleEdgeLine[lstIndex[i]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i]].m_oriEndPt.Z);
                        x1 = Math.Max(allSHSingleEdgeLine[lstIndex[i + 1]].m_oriStartPt.Z, allSHSingleEdgeLine[lstIndex[i + 1]].m_oriEndPt.Z);
                        // Compares the top Z of the previous rod with this rod's top. If the
                        // previous rod is higher or within 5, this rod pairs with it and takes
                        // !bLast; otherwise it pairs with the next rod. For example, tops of 3000
                        // and 2997 differ by 3, so the rod pairs with the previous one.
                        if (z2 > z1 || Math.Abs(z2 - z1) < 5)
                        {
                            iPrev = i - 1;
                            if (!bLast)
                            {
                                dictIsLeftSide.Add(lstIndex[i], true);
                            }
                            else
                            {
                                dictIsLeftSide.Add(lstIndex[i], false);
                            }
                        }
                        else
                        {
                            iPrev = i + 1;
                            if (!bLast)
                            {
                                dictIsLeftSide.Add(lstIndex[i], false);
                            }
                            else
                            {
                                dictIsLeftSide.Add(lstIndex[i], true);
                            }
                        }
                    }
                }

                lstAdd = null;
                if (allSHSingleEdgeLine[lstIndex[i]].m_lineSide != SHSingleLineSide.SHLineLeftB)
                {
                    // Picks the elements lying between this rod and its paired neighbour (or all
                    // or a Z band for boundaries, depending on type).
                    lstAdd = FindMEPDataForEveryLine(iSupportHanger, lstIndex[i], lstIndex[iPrev], lstPtLeftButtom, lstPtRightTop, lstMEPData, allSHSingleEdgeLine, bBoudary);
                    // A left rod also carries the elements of the horizontal edge attached at its
                    // start, without duplicates.
                    if (allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHLeft && iIndex > -1)
                    {
                        foreach (MEPModelData pip in allSHSingleEdgeLine[iIndex].m_mepData)
                        {
                            if (!lstAdd.Contains(pip))
                            {
                                lstAdd.Add(pip);
                            }
                        }
                    }
                    // For supports (type 0), a medium rod also takes the elements of the
                    // horizontal edge touching its end point. FindHorizonForVertical's return
                    // value is ignored, and only iHorizon is tested.
                    if (iSupportHanger == 0 && allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHMedium)
                    {
                        int iHorizon = -1;
                        bool fdHor = FindHorizonForVertical(allSHSingleEdgeLine, lstIndex[i], ref iHorizon);
                        if (iHorizon != -1)
                        {
                            foreach (MEPModelData pip in allSHSingleEdgeLine[iHorizon].m_mepData)
                            {
                                if (!lstAdd.Contains(pip))
                                {
                                    lstAdd.Add(pip);
                                }
                            }
                        }
                    }

                    // The first list stored for an index is kept; a later entry for the same index
                    // is not written.
                    if (!mapIndextoMEP.ContainsKey(lstIndex[i]))
                    {

                        mapIndextoMEP.Add(lstIndex[i], lstAdd);
                    }
                }

                // Interior rods, and left or medium boundary rods, get derived values; a rod with
                // no elements is skipped.
                if (!bBoudary || allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHLeft || allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHMedium)
                {
                    if (lstAdd == null || lstAdd.Count == 0)
                    {
                        continue;
                    }
                    double dObstacle = 10;
                    double dMinz = Double.MaxValue;
                    double dDisV = 5.0;
                    // Returns the horizontal gap from the rod's X to the nearer edge of the
                    // element group, and the lowest ZMin among the elements.
                    GetDistanceSHtoPipes(allSHSingleEdgeLine[lstIndex[i]].m_oriStartPt.X, lstAdd, ref dDisV, ref dMinz);
                    
                    if (!bBoudary)
                    {
                        // Clearance is reduced by half the rod width and floored at 10. For
                        // example, a gap of 100 with dVerticalWidth 20 gives max(10, 100 - 10) =
                        // 90, while a gap of 12 gives max(10, 2) = 10.
                        dDisV = dDisV - dVerticalWidth / 2;
                        allSHSingleEdgeLine[lstIndex[i]].m_LTRTValue = Math.Max(dObstacle, dDisV);
                    }

                    //如果是左依右依， 那么确定BottomValue 计算
                    if (allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHLeft ||
                        allSHSingleEdgeLine[lstIndex[i]].m_shRodType == SHSingleSHRodType.SHMedium)
                    {
                        double dBottomValue = 0.0;
                        // The bottom value is the rod's end Z minus the lowest element bottom. For
                        // example, an end Z of 3000 over elements bottoming at 2600 gives m_ED =
                        // 400.
                        dBottomValue = allSHSingleEdgeLine[lstIndex[i]].m_oriEndPt.Z - dMinz;
                        allSHSingleEdgeLine[lstIndex[i]].m_ED = dBottomValue;
                    }
                }
            }
            return mapIndextoMEP;
        }

        /// <summary>
        /// Layers lstMEPData the same way as GetMEPDataForSingleLine, takes the overall X extent of
        /// all boxes, and lowers dMinz to the smallest ZMin. Because dMinz is only ever lowered,
        /// the caller must start it high (the caller passes Double.MaxValue).
        /// </summary>
        private void GetDistanceSHtoPipes(double dxVertical, MEPDataList lstMEPData, ref double dDis, ref double dMinz)
        {
            MEPDataForCal mepCal = null;
            Dictionary<int, List<MEPDataForCal>> mapDat = null;
            dDis = 5.0;
            Vector3D vActive = new Vector3D(0, 0, 0);
            mapDat = null;
            if (!SHCommonLogic.GetActiveViewDirection(ref vActive))
            {
                Vector3D vUpDir = new Vector3D(0, 0, 0);
                mapDat = SHCalculateSize.SeparateLayers(null, lstMEPData, m_ptRef, vUpDir, 0);
            }
            else
            {
                mapDat = SHCalculateSize.SeparateLayers(null, lstMEPData, m_ptRef, vActive, 0);
            }

            double dMinX = Double.MaxValue;
            double maxX = Double.MinValue;

            foreach (KeyValuePair<int, List<MEPDataForCal>> curDat in mapDat)
            {
                foreach (MEPDataForCal data in curDat.Value)
                {
                    dMinX = Math.Min(data.XMin, dMinX);
                    maxX = Math.Max(data.XMax, maxX);
                    dMinz = Math.Min(data.ZMin, dMinz);
                }
            }

            // Distance to the nearer side of the group. For example, with the rod at X 1000 and
            // boxes spanning 1100..1500, the result is min(100, 500) = 100.
            dDis = Math.Min(Math.Abs(dxVertical - dMinX), Math.Abs(dxVertical - maxX));
        }

        /// <summary>
        /// Selects elements from the three parallel lists whose boxes fall strictly inside windows
        /// built from the current rod and its partner (iUse). Both windows are widened by 5 on each
        /// side.
        /// </summary>
        private MEPDataList FindMEPDataForEveryLine(int iSupportHanger, int iCur, int iUse, List<Point3D> lstPtLeftButtom, List<Point3D> lstPtRightTop, MEPDataList lstMEPData, List<SHSingleEdgeInstance> allSHSingleEdgeLine, bool bBoudary)
        {
            MEPDataList lstMep = null;
            lstMep = new MEPDataList();
            // The X window runs from the smaller to the larger start X of the two rods. For
            // example, rods at 1000 and 1600 give the window 995..1605.
            double dMinX = Math.Min(allSHSingleEdgeLine[iCur].m_oriStartPt.X, allSHSingleEdgeLine[iUse].m_oriStartPt.X);
            double s = 5;
            dMinX = dMinX - s;//考虑到梁件有时会比阻挡小些
            double dMaxX = Math.Max(allSHSingleEdgeLine[iCur].m_oriStartPt.X, allSHSingleEdgeLine[iUse].m_oriStartPt.X);
            dMaxX = dMaxX + s;
            double dMinZb = Math.Min(allSHSingleEdgeLine[iCur].m_oriStartPt.Z, allSHSingleEdgeLine[iCur].m_oriEndPt.Z);
            // For an interior rod, the Z window covers both rods' vertical extents; for a boundary
            // rod, it covers only the current rod's extent.
            if (!bBoudary)
            {
                dMinZb = Math.Min(dMinZb, Math.Min(allSHSingleEdgeLine[iUse].m_oriStartPt.Z, allSHSingleEdgeLine[iUse].m_oriEndPt.Z));
            }
            dMinZb = dMinZb - s;
            double dMaxZb = Math.Max(allSHSingleEdgeLine[iCur].m_oriStartPt.Z, allSHSingleEdgeLine[iCur].m_oriEndPt.Z);
            if (!bBoudary)
            {
                dMaxZb = Math.Max(dMaxZb, Math.Max(allSHSingleEdgeLine[iUse].m_oriStartPt.Z, allSHSingleEdgeLine[iUse].m_oriEndPt.Z));
            }
            dMaxZb = dMaxZb + s;
            for (int i = 0; i < lstPtLeftButtom.Count; ++i)
            {
                // Supports (type 0): a boundary rod takes every element, and an interior rod takes
                // the elements whose box lies inside the X window.
                if (iSupportHanger == 0)
                {
                    if (bBoudary)
                    {
                        lstMep.Add(lstMEPData[i]);
                    }
                    else
                    {
                        Point3D pLeft = lstPtLeftButtom[i];
                        if (pLeft.X > dMinX)
                        {
                            Point3D pRight = lstPtRightTop[i];
                            if (pRight.X < dMaxX)
                            {
                                lstMep.Add(lstMEPData[i]);
                            }
                        }
                    }
                }
                else
                {
                    // Hangers: a boundary rod takes the elements inside the Z window, and an
                    // interior rod needs the box inside both the X and the Z windows.
                    if (bBoudary)
                    {
                        Point3D pBt = lstPtLeftButtom[i];
                        if (pBt.Z > dMinZb)
                        {
                            Point3D pRightTop = lstPtRightTop[i];
                            if (pRightTop.Z < dMaxZb)
                            {
                                lstMep.Add(lstMEPData[i]);
                            }
                        }
                    }
                    else
                    {
                        Point3D pLeft = lstPtLeftButtom[i];
                        if (pLeft.X > dMinX)
                        {
                            Point3D pBt = lstPtLeftButtom[i];
                            if (pBt.Z > dMinZb)
                            {
                                Point3D pRight = lstPtRightTop[i];
                                if (pRight.X < dMaxX)
                                {
                                    Point3D pRightTop = lstPtRightTop[i];
                                    if (pRightTop.Z < dMaxZb)
                                    {
                                        lstMep.Add(lstMEPData[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return lstMep;
        }

        private void SampleCalculatedSH(SHInstance sh, MEPDataList lstMep)
        {
        }

        /// <summary>
        /// Searches the horizontal LeftB edges for one whose start or end lies within 0.5 of the
        /// reference rod's start and that shares an element with the rod (same Id and
        /// LinkInstanceID). It stores that edge in iHorizon and returns true for a start match and
        /// false for an end match. With no match, it returns true and leaves iHorizon unchanged.
        /// </summary>
        private bool FindSelectedIndex(List<SHSingleEdgeInstance> allSHSingleEdgeLine, int iRef, ref int iHorizon)
        {
            SHSingleEdgeInstance shSingle = null;
            MEPModelData pf = null;
            MEPModelData pm = null;
            MEPModelData pc = null;
            MEPDataList dlCurrent = null;
            MEPDataList dlOrigin = null;
            double dDistance = 0.5;
            bool b;

            shSingle = allSHSingleEdgeLine[iRef];
            for (int i = 0; i < allSHSingleEdgeLine.Count; ++i)
            {
                if (allSHSingleEdgeLine[i].m_lineSide == SHSingleLineSide.SHLineLeftB && !allSHSingleEdgeLine[i].IsVertical)
                {
                    if (i == iRef)
                    {
                        continue;
                    }
                    // The start point is tested first. If the start is close but no element is
                    // shared, the end of the same edge is not tested, and the search moves on to
                    // the next edge.
                    if (SHGeometryUitl.Distance(allSHSingleEdgeLine[i].m_oriStartPt, shSingle.m_oriStartPt) < dDistance)
                    {
                        dlCurrent = allSHSingleEdgeLine[i].m_mepData;
                        dlOrigin = shSingle.m_mepData;
                        foreach (MEPModelData pipe in dlCurrent)
                        {
                            pm = pipe as MEPModelData;
                            foreach (MEPModelData pipeOrgin in dlOrigin)
                            {
                                pc = pipeOrgin as MEPModelData;
                                if (pm.Id == pc.Id && pm.LinkInstanceID == pc.LinkInstanceID)
                                {
                                    iHorizon = i;
                                    b = true;
                                    return b;
                                }
                            }
                        }
                    }
                    else if (SHGeometryUitl.Distance(allSHSingleEdgeLine[i].m_oriEndPt, shSingle.m_oriStartPt) < dDistance)
                    {
                        dlCurrent = allSHSingleEdgeLine[i].m_mepData;
                        dlOrigin = shSingle.m_mepData;
                        foreach (MEPModelData pipe in dlCurrent)
                        {
                            pf = pipe as MEPModelData;
                            foreach (MEPModelData pipeOrgin in dlOrigin)
                            {
                                pc = pipeOrgin as MEPModelData;
                                if (pf.Id == pc.Id && pf.LinkInstanceID == pc.LinkInstanceID)
                                {
                                    iHorizon = i;
                                    b = false;
                                    return b;
                                }
                            }
                        }
                    }
                }
            }
            // No touching edge with a shared element was found.
            b = true;
            return b;
        }

        /// <summary>
        /// Finds the first non-vertical edge whose start or end lies within the tolerance of the
        /// vertical's end point and stores it in iHorizon. It returns true whether or not one is
        /// found, so callers must test iHorizon instead of the return value.
        /// </summary>
        private bool FindHorizonForVertical(List<SHSingleEdgeInstance> allSHSingleEdgeLine, int iVertical, ref int iHorizon)
        {
            SHSingleEdgeInstance shCurVer = allSHSingleEdgeLine[iVertical];
            double dPointDis = 0.5;//测试精度0.5
            for (int i = 0; i < allSHSingleEdgeLine.Count; ++i)
            {
                if (allSHSingleEdgeLine[i].IsVertical)
                {
                    continue;
                }
                else
                {
                     if (SHGeometryUitl.Distance(allSHSingleEdgeLine[i].m_oriStartPt, shCurVer.m_oriEndPt) < dPointDis)
                     {
                         iHorizon = i;
                         return true;
                     }
                    else if (SHGeometryUitl.Distance(allSHSingleEdgeLine[i].m_oriEndPt, shCurVer.m_oriEndPt) < dPointDis)
                     {
                         iHorizon = i;
                         return true;
                     }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the first non-vertical edge touching the rod's start point, within a tolerance of
        /// 0.05, which is tighter than the other helpers. The result is false if that edge starts
        /// there and true if it ends there. It is also true when nothing touches, in which case
        /// iHorizon is unchanged.
        /// </summary>
        private bool FindLinkHorizonLineIsLeft(int iSelf, List<SHSingleEdgeInstance> allSHSingleEdgeLine, ref int iHorizon)
        {
            bool bToLeft = true;
            SHSingleEdgeInstance shFa = null;
            SHSingleEdgeInstance shTmp = null;
            shFa = allSHSingleEdgeLine[iSelf];

            Point3D pStart = shFa.m_oriStartPt;
            double dPointDis = 0.05;
            for (int i = 0; i < allSHSingleEdgeLine.Count; ++i)
            {
                if (allSHSingleEdgeLine[i].IsVertical)
                {
                    continue;
                }
                shTmp = allSHSingleEdgeLine[i];
                if (SHGeometryUitl.Distance(shTmp.m_oriStartPt, pStart) < dPointDis)
                {
                    bToLeft = false;
                    iHorizon = i;
                    break;
                }
                else if (SHGeometryUitl.Distance(shTmp.m_oriEndPt, pStart) < dPointDis)
                {
                    bToLeft = true;
                    iHorizon = i;
                    break;
                }
            }

            return bToLeft;
        }

        /// 判断MEP的法线方向是否为向上的，与构件的方向相关
        /// 也不应该与高度相关
        private Vector3D GetDefaultUpDir()
        {
            Vector3D vResult = default(Vector3D);
            MEPModelData pipe = null;
            bool b0 = false;
            DuctData ducDat = null;
            CableTrayConduitBaseData ccdFitData = null;
            GeneralRectData genRectData = null;
            Plane sectplane = null;
            bool bIsDuct = false;

            // The first element decides the mode, and an empty list falls through to the world Z
            // axis.
            if (m_lstMep.Count > 0)
            {
                bIsDuct = m_lstMep[0].DirectionType() == MEPSystemDirection.MEPRouting;
            }

            // For routed elements, the result starts at the X axis and is replaced by the
            // HeightVec of the first rectangular element that is a duct, cable tray/conduit or
            // general rectangle. Rectangular elements of any other type are passed over.
            if (bIsDuct)
            {
                vResult = new Vector3D(1.0, 0.0, 0.0);
                b0 = false;
                foreach (MEPModelData l_ in m_lstMep)
                {
                    pipe = l_ as MEPModelData;
                    if (pipe.Shape == MEPSystemShape.MSRect)
                    {
                        ducDat = pipe as DuctData;
                        if (ducDat != null)
                        {
                            vResult = ducDat.HeightVec;
                            b0 = true;
                            break;
                        }
                        ccdFitData = pipe as CableTrayConduitBaseData;
                        if (ccdFitData != null)
                        {
                            vResult = ccdFitData.HeightVec;
                            b0 = true;
                            break;
                        }

                        genRectData = pipe as GeneralRectData;
                        if (genRectData != null)
                        {
                            vResult = genRectData.HeightVec;
                            b0 = true;
                            break;
                        }
                    }
                }

                // Without a height vector and with at least two elements, the direction is fitted
                // from the elements' tilt box on a horizontal plane through m_ptRef. If that fit
                // fails, or there is only one element, the X axis default stays.
                if (b0 == false && m_lstMep.Count > 1)
                {
                    Vector3D pNormal = new Vector3D(0.0, 0.0, 1);
                    sectplane = new Plane(ref m_ptRef, ref pNormal);
                    Vector3D vUpDireresult = default(Vector3D);
                    if (SHModelUitl.GetPipesUpDirectionByTiltBox(m_lstMep, sectplane, ref vUpDireresult))
                    {
                        vResult = vUpDireresult;
                        Vector3D vNorl = m_lstMep[0].GetMEPNormal();
                        // The fitted direction is reversed when the first element's normal points
                        // downward (negative Z).
                        if (vNorl.Z < 0)
                        {
                            Vector3D vNewReverse = new Vector3D(-vUpDireresult.X, -vUpDireresult.Y, -vUpDireresult.Z);
                            vResult = vNewReverse;
                        }
                    }
                }
            }
            else
            {
                // Elements that are not routed always use the world Z axis.
                Vector3D p3 = new Vector3D(0, 0, 1);
                vResult = p3;
            }
            return vResult;
        }
    }
}
