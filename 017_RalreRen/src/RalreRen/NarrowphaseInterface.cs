/*
 * Maps a linked element's phase sequence number into the host document's phase numbering, using
 * the link type's phase map. When no mapped phase matches, it falls back to a fractional or
 * negative value, and UnmappedPhaseAdjustedToNextPhase turns that value back into a whole phase
 * number. ParallelGetElementSolids collects one element's solids and meshes, moves them into host
 * coordinates with the link transform, and stores them in the Narrowphase cache under the link ID
 * and element ID. It reads the link ID, transform, level list, roof/floor boxes and slope offset
 * from fields rather than from its arguments. IsExistInsulationPair records host pairs so that a
 * repeated pair can be detected.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace RalreRen
{
    class NarrowphaseInterface
    {
        private static object m_lockObjParallel = new object(); //!< parallel用の静的ロックオブジェクト

        string m_linkIDParallel;                                //!< リンクのID
        Transform m_linkTransParallel;                          //!< リンクのトランスフォーム
        Narrowphase m_narrowphaseOP = null;                     //!< Narrowphaseのインスタンスを指すポインタ
        List<Level> m_allLevelsSortedbyHeight = null;           //!< レベルリスト
        List<BoundingBoxXYZ> m_roofAndFloorBoundingBoxList = null; //!< 床・屋根のバウンディングボックスのリスト
        double m_lowestOffsetForFallFloor = 0;                  //!< 勾配スラブの最低オフセット値（ベースレベルからの相対）

        List<string> m_insulationPair;

        // Revitリンクの位相マッピング機能を利用して親ドキュメントの位相インデックス値を計算し返す
        // linkedElementPhaseIndexはリンクドキュメント側の位相番号を指す
        public double GetLinkedElementPhaseIndex(Document curDoc, string linkedId, int linkedElementPhaseIndex)
        {
            // -100 is a sentinel meaning no directly mapped phase has matched yet; it is tested
            // again when a match is compared and before the downward search.
            double highestPhaseNum = -100;
            int count;
            RevitLinkInstance curRevitLinkInstance = curDoc.GetElement(linkedId) as RevitLinkInstance;
            if (curRevitLinkInstance == null)
            {
                GC.KeepAlive(this);
                return -1;
            }
            Document linkDocument = curRevitLinkInstance.GetLinkDocument();

            // RevitLinkタイプの位相マップを取得
            ElementId typeId = curRevitLinkInstance.GetTypeId();
            RevitLinkType curRevitLinkType = curDoc.GetElement(typeId) as RevitLinkType;
            if (curRevitLinkType == null)
            {
                GC.KeepAlive(this);
                return -1;
            }
            // In this map each key is looked up as a phase in the host document and each value as
            // a phase in the link document.
            IDictionary<ElementId, ElementId> phaseMap = curRevitLinkType.GetPhaseMap();

            // 位相マップが指定されていないなら、そのまま返す
            if (phaseMap == null || phaseMap.Count == 0)
            {
                GC.KeepAlive(this);
                return linkedElementPhaseIndex;
            }

            // リンクドキュメント側の位相の値を1階層のみのDictionary mapに格納
            Dictionary<int, int> elementValueMap = new Dictionary<int, int>();
            foreach (KeyValuePair<ElementId, ElementId> curMapPair in phaseMap)
            {
                Element documentPhase1 = curDoc.GetElement(curMapPair.Key);
                count = -1;
                if (documentPhase1 != null)
                {
                    Parameter paramCreationNum = documentPhase1.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER);
                    if (paramCreationNum != null)
                    {
                        count = paramCreationNum.AsInteger();
                    }
                }

                Element linkDocumentPhase = (linkDocument != null) ? linkDocument.GetElement(curMapPair.Value) : null;
                int linkDocPhaseIndex = -1;
                if (linkDocumentPhase != null)
                {
                    Parameter paramCreationNum = linkDocumentPhase.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER);
                    if (paramCreationNum != null)
                    {
                        linkDocPhaseIndex = paramCreationNum.AsInteger();
                    }

                    // When the linked phase matches, the host sequence number is kept, and the
                    // lowest host number wins if several host phases map to the same linked phase.
                    if (linkedElementPhaseIndex == linkDocPhaseIndex)
                    {
                        double cur = count;
                        if ((cur < highestPhaseNum) || (highestPhaseNum == -100))
                        {
                            highestPhaseNum = cur;
                        }
                    }
                }
                // Keyed by host sequence number, so only the first pair with a given key is
                // stored. Every pair whose host phase has no readable number shares key -1.
                if (!elementValueMap.ContainsKey(count))
                {
                    elementValueMap.Add(count, linkDocPhaseIndex);
                }
            }

            // マップされていない位相の場合は、下位の位相を順に探索する。
            // 該当する位相が見つかった場合は、その位相番号に探索した距離×0.1を加えた値とする。
            // 見つからなかった場合はフォールバック値を求める。
            if (highestPhaseNum == -100)
            {
                // Example: linked index 5 with map values {2, 3}. The search checks 4 (no match),
                // then 3, and takes the highest host key among entries valued 3, say 7. The result
                // is 7 + |3 - 5| * 0.1 = 7.2. Unlike a direct match, this branch keeps the largest
                // host number.
                int newIndex = linkedElementPhaseIndex;
                bool bTuned = false;
                if (0 < linkedElementPhaseIndex)
                {
                    // The loop decrements before testing, so it checks indexes from
                    // linkedElementPhaseIndex - 1 down to 0 inclusive. It is skipped entirely when
                    // the index is 0 or below.
                    do
                    {
                        newIndex -= 1; // downwards
                        foreach (KeyValuePair<int, int> kv in elementValueMap)
                        {
                            if (kv.Value == newIndex)
                            {
                                if (highestPhaseNum < kv.Key)
                                {
                                    highestPhaseNum = kv.Key;
                                }
                                bTuned = true;
                            }
                        }
                    } while (!bTuned && newIndex > 0);
                }
                if (bTuned)
                {
                    highestPhaseNum = Math.Abs(newIndex - linkedElementPhaseIndex) * 0.1 + highestPhaseNum; // 確定値が見つかった。
                }
                else
                {
                    // 位相整合 見つからなかった場合
                    highestPhaseNum = ((double)-0.5) / linkedElementPhaseIndex;
                }
            }
            GC.KeepAlive(this);
            return highestPhaseNum;
        }
        //--------------------------------
        // 整数で入ってこない場合の対処
        public double UnmappedPhaseAdjustedToNextPhase(double phaseIndex)
        {
            // The cast truncates toward zero. A value within 0.001 of that integer is treated as
            // whole and returned unchanged, which includes the -1 failure result. Other values are
            // rounded up, so 7.2 becomes 8 and 2.9995 becomes 3.
            int floored = (int)phaseIndex;
            if (Math.Abs(floored - phaseIndex) < 0.001)
            {
                GC.KeepAlive(this);
                return phaseIndex;
            }
            if (phaseIndex < 0)
            {
                return 1; // NEW状態のほうのフォールバックとして処理
            }
            return floored + 1; // 小数で入ってきた場合は繰り上げを選択する
        }

        //! リンク情報を元に、指定したオブジェクトからSolidを取得し、Narrowphaseのキャッシュに登録します。
        /*! @param[in]   document  処理対象ドキュメント
         *  @param[in]   ele       エレメントIDとオブジェクトのペア
         */
        private void ParallelGetElementSolids(Document document, KeyValuePair<string, Element> ele)
        {
            // Stays null if the geometry calls throw before the list is built, and is then
            // replaced with an empty list so that the cache still receives an entry.
            List<SolidBoundingBox> solidBBoxList = null;
            string curEleID = ele.Key;
            Element curEle = ele.Value;
            try
            {
                List<Solid> solids = new List<Solid>();
                List<Mesh> meshes = new List<Mesh>();

                // Region objects get the link transform passed into the geometry helper itself, so
                // their solids are not transformed again below. Meshes are filled only by the
                // non-region helper.
                bool confirmRegionType = RevitCommon.IsRegionObjectForClearanceCheck(curEle);
                if (confirmRegionType)
                {
                    RevitCommon.GetTargetRegionElementGeometrysByRevit_WithLink(document, m_roofAndFloorBoundingBoxList, curEle,
                        m_linkTransParallel, m_allLevelsSortedbyHeight, m_lowestOffsetForFallFloor, solids);
                }
                else
                {
                    RevitCommon.GetElementGeometrysByRevit(curEle, solids, meshes);
                }

                if (solids != null)
                {
                    solidBBoxList = new List<SolidBoundingBox>(solids.Count);
                    foreach (Solid sol in solids)
                    {
                        Solid transSol = sol;
                        // An identity transform skips copying, so the original solid is wrapped
                        // directly.
                        if (!m_linkTransParallel.IsIdentity && !confirmRegionType)
                        {
                            transSol = SolidUtils.CreateTransformed(sol, m_linkTransParallel);
                        }
                        SolidBoundingBox solBbox = new SolidBoundingBox(transSol);
                        solidBBoxList.Add(solBbox);
                    }

                    foreach (Mesh m in meshes)
                    {
                        Mesh transMesh = m;
                        if (!m_linkTransParallel.IsIdentity)
                        {
                            transMesh = m.get_Transformed(m_linkTransParallel);
                        }
                        SolidBoundingBox solBbox = new SolidBoundingBox(transMesh);
                        solidBBoxList.Add(solBbox);
                    }
                }
            }
            catch (Exception)
            {
            }
            if (solidBBoxList == null)
            {
                solidBBoxList = new List<SolidBoundingBox>(0);
            }

            // Kept outside the try so that a failed extraction still records an empty geometry
            // list for this element.
            if (m_narrowphaseOP != null)
            {
                m_narrowphaseOP.UpdateEleSolidCache(m_linkIDParallel, curEleID, solidBBoxList);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns true when a stored entry contains both IDs as substrings, so the order of the
        /// two IDs does not matter. Otherwise it stores "id1,id2" and returns false, so the first
        /// sighting of a pair returns false and later ones return true. A null ID returns false
        /// without storing anything.
        /// </summary>
        private bool IsExistInsulationPair(string hostId1, string hostId2)
        {
            if (hostId1 != null && hostId2 != null)
            {
                foreach (string pair in m_insulationPair)
                {
                    if (pair.Contains(hostId1) && pair.Contains(hostId2))
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
                m_insulationPair.Add(hostId1 + "," + hostId2);
                GC.KeepAlive(this);
                return false;
            }
            GC.KeepAlive(this);
            return false;
        }
    }
}
