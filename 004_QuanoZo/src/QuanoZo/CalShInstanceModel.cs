/*
 * Helpers for building the strength-calculation model. CalModelElementLocal keeps one element's
 * direction, its original end nodes and an ordered list of node indices in which -1 is never
 * stored. SHGenCalModel copies the SH instances and business elements it is given and passes them
 * to InitModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IFCExchangerData;
using CalculateDataConvert;
using BelviLixPluginsBelviLixUtil;
using BrabeRex;
using AlveVia;

namespace QuanoZo
{
    /// <summary>
    /// 生成用于强度计算相关的模型
    /// </summary>
    partial class CalModelElementLocal
    {
        public NodeData OriStartNode;
        public NodeData OriEndNode;
        public List<int> NodeIndexs;
        public List<int> LoadIndexs;
        public ElementDiretion ElementDir;
        public double MaxSectionBox;
        /// <summary>
        /// Starts with empty node and load index lists and a MaxSectionBox of zero.
        /// </summary>
        public CalModelElementLocal(ElementDiretion elementDir)
        {
            NodeIndexs = new List<int>();
            LoadIndexs = new List<int>();
            BusiEle = null;
            ElementDir = elementDir;
            MaxSectionBox = 0;
        }

        /// <summary>
        /// Treats -1 as no node and ignores it, and does not add an index that is already present,
        /// so adding never puts a repeat into NodeIndexs.
        /// </summary>
        public void AddNodeIndex(int iIndex)
        {
            if (iIndex == -1)
            {
                return;
            }

            if (!NodeIndexs.Contains(iIndex))
            {
                NodeIndexs.Add(iIndex);
            }
        }

        public void RemoveNodeIndex(int iIndex)
        {
            if (NodeIndexs.Contains(iIndex))
            {
                NodeIndexs.Remove(iIndex);
            }
        }

        /// <summary>
        /// Keeps the replaced index's position in the list. With NodeIndexs [3, 7]: Replace(7, 9)
        /// gives [3, 9]; Replace(5, 9) finds no 5 and appends, giving [3, 7, 9]; Replace(3, -1)
        /// removes 3, giving [7].
        /// </summary>
        public void ReplaceNodeIndex(int iOldIdx, int iNewIdx)
        {
            if (iNewIdx == -1)
            {
                if (NodeIndexs.Contains(iOldIdx))
                {
                    NodeIndexs.Remove(iOldIdx);
                }
                return;
            }

            int iPosIdx = NodeIndexs.IndexOf(iOldIdx);
            if (iPosIdx > -1)
            {
                NodeIndexs[iPosIdx] = iNewIdx;
            }
            else if (!NodeIndexs.Contains(iNewIdx))
            {
                NodeIndexs.Add(iNewIdx);
            }
        }
    }

    partial class SHGenCalModel
    {
        private List<SHInstance> m_shList;
        private List<NodeData> m_nodeList;
        private CoordSystem m_worldToLocal;

        private List<CalModelElementLocal> HoriElements;
        private List<CalModelElementLocal> VertiElements;
        private List<CalModelElementLocal> ObliqueElements;
        private List<CalModelElementLocal> SpaceElements;
        private List<CalModelElementLocal> OriginalAllElements;
        private double m_dPlaneHeight;

        /// <summary>
        /// The instance and element lists are copied into new lists, so later adds or removes on
        /// the caller's lists don't change this model. The MEP load list, by contrast, is kept as
        /// the same object.
        /// </summary>
        public SHGenCalModel(List<SHInstance> shList, List<ElementData> shBusiEles, List<MEPLoad> shMeploads)
        {
            m_shList = new List<SHInstance>();
            m_shList.InsertRange(0, shList);
            m_busEleList = new List<ElementData>();
            m_busEleList.InsertRange(0, shBusiEles);
            m_nodeList = new List<NodeData>();
            m_mepLoadList = shMeploads;
            InitModel(shList, shBusiEles);
        }
    }
}
