/*
 * Part of SHNodeCheckItems that derives the connection angle at a node from the end coordinates of
 * its members and gathers the weld, bolt and board check results into one
 * XMLNodeSingleCheckResult. InitConnectionAngle must run before anything reads m_dConnectAngle.
 * GetCheckResult reads the check lists and m_combSectionForces held by the class.
 */
using System;
using System.Collections.Generic;

namespace Verification
{
    public partial class SHNodeCheckItems
    {
        //<summary>
        //初始化节点连接角度: the angle in radians (0 to π/2) between the main member and the first
        //related member; π/2 (90°) when there is none or either has no length.
        //<summary>
        protected void InitConnectionAngle()
        {
            m_dConnectAngle = Math.PI / 2;
            if (m_pNodeInfo.mainElemNo < 0 || m_pNodeInfo.relateElemNos == null || m_pNodeInfo.relateElemNos.Count == 0)
                return;

            XmlCalModelElement main = m_calModel.m_calElements[m_pNodeInfo.mainElemNo];
            XmlCalModelElement other = m_calModel.m_calElements[m_pNodeInfo.relateElemNos[0]];
            double ax = main.EndNodeData.dX - main.StartNodeData.dX, ay = main.EndNodeData.dY - main.StartNodeData.dY, az = main.EndNodeData.dZ - main.StartNodeData.dZ;
            double bx = other.EndNodeData.dX - other.StartNodeData.dX, by = other.EndNodeData.dY - other.StartNodeData.dY, bz = other.EndNodeData.dZ - other.StartNodeData.dZ;
            double la = Math.Sqrt(ax * ax + ay * ay + az * az), lb = Math.Sqrt(bx * bx + by * by + bz * bz);
            // Lengths under 1e-7 count as zero, which keeps the division below from dividing by
            // zero.
            if (la < 1e-7 || lb < 1e-7)
                return;

            // The absolute dot product folds obtuse angles onto acute ones, and the clamp at 1.0
            // keeps rounding error from pushing Acos out of range. Example: directions (1,0,0) and
            // (1,1,0) give 1/√2 and so π/4; (1,0,0) and (−1,1,0) give the same π/4.
            double cos = Math.Min(1.0, Math.Abs(ax * bx + ay * by + az * bz) / (la * lb));
            m_dConnectAngle = Math.Acos(cos);
        }

        //<summary>
        //取得当前节点项目的验算结果: the weld, bolt and board results with their parameters, and
        //the combined forces at the node.
        //<summary>
        public XMLNodeSingleCheckResult GetCheckResult()
        {
            XMLNodeSingleCheckResult result = new XMLNodeSingleCheckResult();
            result.iItemNo = m_ItemNo;
            result.sectSpec = m_pNodeInfo.strMainElemSpec;
            // Each output group is created only for its first check, so a node with no weld checks
            // leaves WeldCheckDatas null; check data pile up from every check, but chkParameters
            // is overwritten on each pass and ends with the last check's parameters.
            foreach (SHWeldCheck weld in m_lstWeldCheck)
            {
                if (result.WeldCheckDatas == null)
                    result.WeldCheckDatas = new XMLWeldCheckResult();
                result.WeldCheckDatas.CheckDatas.AddRange(weld.GetCheckResultList().Values);
                result.WeldCheckDatas.chkParameters = weld.GetCheckParameters();
            }

            foreach (SHBlotCheck bolt in m_lstBlotCheck)
            {
                if (result.BoltCheckDatas == null)
                    result.BoltCheckDatas = new XMLBoltCheckResult();
                result.BoltCheckDatas.CheckDatas.AddRange(bolt.GetCheckResultList().Values);
                result.BoltCheckDatas.chkParameters = bolt.GetCheckParameters();
            }

            foreach (SHBoardCheck board in m_lstBoardCheck)
            {
                if (result.BoardCheckDatas == null)
                    result.BoardCheckDatas = new XMLBoardCheckResult();
                result.BoardCheckDatas.CheckDatas.AddRange(board.GetCheckResultList().Values);
                result.BoardCheckDatas.chkParameters = board.GetCheckParameters();
            }

            // ComboCaseResults is used without a null test, so XMLNodeSingleCheckResult must
            // create that list itself, as it must the CheckDatas lists above.
            result.ComboCaseResults.AddRange(m_combSectionForces.Values);
            return result;
        }
    }
}
